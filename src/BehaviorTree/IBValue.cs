namespace BehaviorTree
{
    /// <summary>
    /// A value that behaviour-tree scripts and blackboard expressions can read: its properties by
    /// name, and its methods by name with values as parameters.
    /// </summary>
    public interface IBValue
    {
        IBValue GetProperty(string property);

        MethodResult CallMethod(Blackboard blackboard, string method, ref IBValue returnVal, params IBValue[] parameters);
    }
}
