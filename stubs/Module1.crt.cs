// Stand-in for the C runtime's helpers that Module1 calls: the runtime itself is a Windows DLL
// that cannot be had here. Written from what the callers need, not from the runtime.
internal unsafe partial class Module1
{
    static readonly nuint pointerCookie = (nuint)global::System.Random.Shared.NextInt64();

    public static void fo(string p0, global::System.Exception p1)
    {
        throw new global::System.InvalidOperationException(p0, p1);
    }

    public static void fq(global::System.Exception p0, global::System.Exception p1)
    {
        throw new global::System.AggregateException(global::System.Linq.Enumerable.Where(new[] { p0, p1 }, exception => exception != null));
    }

    public static void fr(global::System.EventHandler p0)
    {
        global::System.AppDomain.CurrentDomain.ProcessExit += p0;
    }

    public static void *_encode_pointer(void *p0)
    {
        return (void*)((nuint)p0 ^ pointerCookie);
    }

    public static void *_decode_pointer(void *p0)
    {
        return (void*)((nuint)p0 ^ pointerCookie);
    }

    public static void *_encoded_null()
    {
        return Module1._encode_pointer(null);
    }
}
