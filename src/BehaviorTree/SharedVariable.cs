namespace BehaviorTree
{
    /// <summary>
    /// Stands for a blackboard variable by name, so a tree node reads the variable's current value
    /// at the time it runs rather than the value it had when the node was built.
    /// </summary>
    public class SharedVariable : IBValue
    {
        private readonly Blackboard blackboard;
        private readonly string name;

        public SharedVariable(Blackboard blackboard, string name)
        {
            this.blackboard = blackboard;
            this.name = name;
        }

        public IBValue GetReference()
        {
            return blackboard.GetVar(name);
        }

        public IBValue GetProperty(string property)
        {
            return GetReference().GetProperty(property);
        }

        public MethodResult CallMethod(Blackboard blackboard, string method, ref IBValue returnVal, params IBValue[] parameters)
        {
            return GetReference().CallMethod(blackboard, method, ref returnVal, parameters);
        }
    }
}
