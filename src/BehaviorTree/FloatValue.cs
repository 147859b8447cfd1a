/*
 * Wraps a float as a behaviour-tree value that has no properties or methods. ToString uses the
 * invariant culture, so 1.5f prints as "1.5" even where the device locale writes "1,5".
 */
namespace BehaviorTree
{
    public class FloatValue : IBValue
    {
        public readonly float Value;

        public FloatValue(float value)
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
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
