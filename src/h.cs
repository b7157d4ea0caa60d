// A GCHandle to a PSHostImpl, kept in native memory.
internal unsafe struct h
{
    internal void *__Instance;
}
