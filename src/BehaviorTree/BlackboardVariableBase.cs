using System.Globalization;

namespace BehaviorTree
{
    /// <summary>
    /// Base of the complex blackboard values (agents, characters, NPC data ...). Subclasses answer
    /// their own properties and methods and hand the rest to this base, which knows only Type.
    /// </summary>
    public abstract class BlackboardVariableBase : IBValue
    {
        protected BComplexType complexType;

        protected BlackboardVariableBase()
        {
        }

        protected BlackboardVariableBase(BComplexType complexType)
        {
            this.complexType = complexType;
        }

        public virtual IBValue GetProperty(string property)
        {
            if (property == "Type")
                return new StringValue(complexType.ToString());
            return Const.Null;
        }

        public virtual MethodResult CallMethod(Blackboard blackboard, string method, ref IBValue returnVal, params IBValue[] parameters)
        {
            returnVal = Const.Null;
            return MethodResult.UnknownMethod;
        }

        /// <summary>
        /// Reads a parameter as an int: floats are truncated, strings parsed, booleans give 0 or 1.
        /// </summary>
        protected static IntValue GetInt(IBValue value)
        {
            if (value is IntValue)
                return (IntValue)value;
            if (value is FloatValue)
                return new IntValue((int)((FloatValue)value).Value);
            if (value is BooleanValue)
                return new IntValue(((BooleanValue)value).Value ? 1 : 0);
            int parsed;
            int.TryParse(value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed);
            return new IntValue(parsed);
        }
    }
}
