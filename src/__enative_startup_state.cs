/// <summary>
/// An enumeration with one member, __uninitialized, whose value is zero.
/// </summary>
internal enum __enative_startup_state
{
    __uninitialized
}
