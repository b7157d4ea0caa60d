// A GCHandle to a Runspace, kept in native memory.
internal unsafe struct f
{
    internal void *__Instance;
}
