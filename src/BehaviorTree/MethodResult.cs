/*
 * The outcome a behaviour-tree value reports from CallMethod.
 */
namespace BehaviorTree
{
    public enum MethodResult
    {
        Success,
        InvalidParameter,
        UnknownMethod,
    }
}
