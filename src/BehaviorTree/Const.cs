namespace BehaviorTree
{
    /// <summary>
    /// Shared values. Expressions answer True and False with these very objects, so callers may
    /// compare a result by reference (result == Const.True).
    /// </summary>
    public static class Const
    {
        public static readonly IBValue Null = new NullValue();
        public static readonly BooleanValue True = new BooleanValue(true);
        public static readonly BooleanValue False = new BooleanValue(false);
        public static readonly StringValue EmptyString = new StringValue(string.Empty);

        private sealed class NullValue : IBValue
        {
            public IBValue GetProperty(string property)
            {
                return this;
            }

            public MethodResult CallMethod(Blackboard blackboard, string method, ref IBValue returnVal, params IBValue[] parameters)
            {
                returnVal = this;
                return MethodResult.UnknownMethod;
            }

            public override string ToString()
            {
                return string.Empty;
            }
        }
    }
}
