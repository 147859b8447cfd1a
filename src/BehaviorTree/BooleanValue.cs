/*
 * Wraps a bool as a behaviour-tree value that has no properties or methods. Every property read
 * gives Const.Null, every call reports UnknownMethod, and it prints as lowercase "true" or
 * "false".
 */
namespace BehaviorTree
{
    public class BooleanValue : IBValue
    {
        public readonly bool Value;

        public BooleanValue(bool value)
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
            return Value ? "true" : "false";
        }
    }
}
