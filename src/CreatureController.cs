using System.Collections;
using UnityEngine;

/// <summary>
/// One creature: spawns its model, walks it with its own walk clip, and runs the routine that a
/// cutscene gives it (ChangeState).
/// </summary>
public class CreatureController : ObjectController
{
	string walkClip;
	float walkSpeedRate = 1f;

	public CreatureController(InstanceID instanceID)
	{
		this.instanceID = instanceID;
	}

	public CreatureObject CreatureObject { get; private set; }

	/// <summary>
	/// Builds the creature from its model with the clips of animSet, standing at logicPos.
	/// </summary>
	public void Spawn(int bundleNumber, string modelName, string animSet, bool isOutdoor, Vector2 logicPos)
	{
		GameObject go = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.Animal, bundleNumber, modelName, GameManager.Scene.AnimalGroup.transform);
		CreatureObject = GOHelper.GetComponent<CreatureObject>(go);
		CreatureObject.identity.instanceID = instanceID;
		CreatureObject.isOutdoor = isOutdoor;
		CreatureObject.AddAnimSet(E_BUNDLE_TYPE.Animal, bundleNumber, animSet);
		CreatureObject.SetPosition(logicPos);
		CreatureObject.SetHeight(MathFunctions.GetRaycastHeightByLogicPos(isOutdoor, logicPos, LayerDef.maskForGroundHeight));
		CreatureObject.ForceUpdatePhysics();
		GOHelper.GetComponent<TraitCoroutineQ>(go);
	}

	/// <summary>
	/// The clip and speed (1 is a walk) of the creature's next moves.
	/// </summary>
	public void SetAnimWalk(string clipName, float speedRate)
	{
		walkClip = clipName;
		walkSpeedRate = speedRate;
	}

	public void MoveTo(Vector2 logicPos, Core.Action onArrive)
	{
		CreatureObject.MoveTo(logicPos, walkSpeedRate, onArrive);
		if (walkClip != null)
		{
			CreatureObject.ChangeCharacterAnimation(walkClip, true, true);
		}
	}

	/// <summary>
	/// Drops what the creature was doing and runs the routine after delay seconds.
	/// </summary>
	public void ChangeState(IEnumerator routine, float delay)
	{
		TraitCoroutineQ queue = CreatureObject.GetComponent<TraitCoroutineQ>();
		queue.StopAll();
		if (delay > 0f)
		{
			queue.Enqueue(Wait(delay));
		}
		queue.Enqueue(routine);
	}

	static IEnumerator Wait(float seconds)
	{
		yield return new WaitForSeconds(seconds);
	}

	public void Despawn()
	{
		if (CreatureObject != null)
		{
			Object.Destroy(CreatureObject.gameObject);
			CreatureObject = null;
		}
	}
}
