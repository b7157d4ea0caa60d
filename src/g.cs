// A GCHandle to a Pipeline, kept in native memory.
internal unsafe struct g
{
    internal void *__Instance;
}
