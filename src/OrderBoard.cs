using UnityEngine;

/// <summary>
/// The board of the guests' orders. A supplied order is loaded onto the balloon for a while (the
/// board's delivery animation); when that time is up the balloon flies off with it and the order
/// is no longer being delivered. The balloon comes back once the reward is collected. The action
/// cue shows while an order can be supplied or waits for its reward.
/// </summary>
[RequireComponent(typeof(TraitTouchable))]
public class OrderBoard : MonoBehaviour
{
	const float DeliverySeconds = 10f;

	public HotAirBalloon hotAirBalloon;

	/// <summary>
	/// Set while the board holds a special order, which its locator shows with its own
	/// background.
	/// </summary>
	public bool isSpecialOrderExist;

	float remainTime;
	bool delivering;

	void Start()
	{
		// A tapped board is selected like other world objects: its identity and its action.
		GOHelper.GetComponent<Identity>(gameObject);
		GOHelper.GetComponent<OrderBoardActionSelect>(gameObject);
		UpdateActionMark();
	}

	void Update()
	{
		if (!delivering)
		{
			return;
		}
		remainTime -= Time.deltaTime;
		if (remainTime <= 0f)
		{
			delivering = false;
			ManagerBase<DataManager>.Instance.GetMyAvatar().DeliveringOrder = null;
			if (hotAirBalloon != null)
			{
				hotAirBalloon.FlyAway();
			}
			UpdateActionMark();
		}
	}

	public void SetOrderSupplied()
	{
		delivering = true;
		remainTime = DeliverySeconds;
		UpdateActionMark();
	}

	public void SetOrderDelivered()
	{
		UpdateActionMark();
		if (hotAirBalloon != null)
		{
			hotAirBalloon.Land();
		}
	}

	/// <summary>
	/// How far the delivery has gone, 0 to 1; 1 when nothing is being delivered.
	/// </summary>
	public float GetAnimProgressValue()
	{
		return delivering ? 1f - Mathf.Clamp01(remainTime / DeliverySeconds) : 1f;
	}

	public void SetRemainTime(float seconds)
	{
		remainTime = seconds;
	}

	void UpdateActionMark()
	{
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		bool show = ManagerBase<DataManager>.Instance.IsInMyTown() && (avatar.GetDeliverableOrder() != null || avatar.GetDeliveredOrder() != null);
		WidgetHolder holder = GOHelper.GetComponent<WidgetHolder>(gameObject);
		if (show)
		{
			holder.SpawnActionCue();
		}
		else
		{
			holder.Despawn(UI3D.ActionCue);
		}
	}
}
