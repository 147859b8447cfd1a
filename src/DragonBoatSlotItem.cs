using UnityEngine;

/// <summary>
/// What a slot of the dragon boat's view shows: a crate of the order (itemInfo, and whether the
/// player holds enough for it) or a reward of the boat (rewardItemInfo).
/// </summary>
public class DragonBoatSlotItem : MonoBehaviour
{
	public QuavaRix.BoatBox itemInfo;
	public QuavaRix.RewardItem rewardItemInfo;
	public bool hasEnoughStuffs;
}
