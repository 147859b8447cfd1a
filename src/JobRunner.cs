using UnityEngine;

/// <summary>
/// The behaviour a manager runs its coroutines on, since managers are not behaviours themselves:
/// the job queues step their jobs on one, NetworkManager keeps its connection watch on another.
/// </summary>
public class JobRunner : MonoBehaviour
{
}
