// A GCHandle to an ArrayList, kept in native memory.
internal unsafe struct d
{
    internal void *__Instance;
}
