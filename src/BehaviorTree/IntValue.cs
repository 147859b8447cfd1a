/*
 * Wraps an int as a behaviour-tree value that has no properties or methods. Property reads give
 * Const.Null, and calls set returnVal to Const.Null and report UnknownMethod.
 */
namespace BehaviorTree
{
    public class IntValue : IBValue
    {
        public readonly int Value;

        public IntValue(int value)
        {
            Value = value;
        }

        public IBValue GetProperty(string property)
        {
            return Const.Null;
        }

        public MethodResult CallMethod(Blackboard blackboard, string method, ref IBValue returnVal, params IBValue[] parameters)
        {
            returnVal = Const.Null;
            return MethodResult.UnknownMethod;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
