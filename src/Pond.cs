using UnityEngine;

/// <summary>
/// The town's fishing pond; caught fish come up at pondFishSpawnPoint. Its water is the child
/// "WaterCollider".
/// </summary>
[RequireComponent(typeof(TraitTouchable))]
public class Pond : MonoBehaviour
{
	public Transform pondFishSpawnPoint;
}
