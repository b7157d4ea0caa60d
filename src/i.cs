// A 1024-byte text buffer handed back to the native caller.
internal unsafe struct i
{
    internal fixed sbyte __Data[1024];
}
