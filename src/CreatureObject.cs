using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The body of a creature: a character that walks to one destination at a time, plays single
/// clips and carries items on its bones.
/// </summary>
public class CreatureObject : CharacterBase
{
	readonly List<GameObject> socketItems = new List<GameObject>();
	Vector2 destination;

	/// <summary>
	/// How far the creature still has to walk; 0 once it has arrived.
	/// </summary>
	public float DistanceToStop
	{
		get { return IsArrived(false) ? 0f : Vector2.Distance(currentPosition, destination); }
	}

	public new void MoveTo(Vector2 logicPos, float speedRate, Core.Action onArrive)
	{
		destination = logicPos;
		base.MoveTo(logicPos, speedRate, onArrive);
	}

	public void PlayAnimation(string clipName)
	{
		ChangeCharacterAnimation(clipName, false, true);
	}

	/// <summary>
	/// Hangs the item's model on the bone of that name.
	/// </summary>
	public void EquipSocketItem(string boneName, int bundleNumber, string itemName)
	{
		GameObject bone = GOHelper.FindChild(gameObject, boneName);
		GameObject item = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.Prop, bundleNumber, itemName, bone != null ? bone.transform : transform);
		socketItems.Add(item);
	}

	/// <summary>
	/// Takes off every item the creature carries.
	/// </summary>
	public void UnequipSocketItem()
	{
		foreach (GameObject item in socketItems)
		{
			Destroy(item);
		}
		socketItems.Clear();
	}
}
