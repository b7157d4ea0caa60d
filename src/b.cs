namespace b
{
    internal static class Progress
    {
        internal enum State
        {
            NotStarted,
            Started,
            Finished
        }
    }

    // Its first field is the error message of the step of the module start that is under way.
    internal struct LanguageSupport
    {
        internal e __Message;
    }

    // Marks this module, so that its handle can be found from a type in it.
    internal class ThisModule
    {
    }
}
