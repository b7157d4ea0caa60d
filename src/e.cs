// A GCHandle to a String, kept in native memory.
internal unsafe struct e
{
    internal void *__Instance;
}
