using System.Collections;
using UnityEngine;

/// <summary>
/// The balloon beside the order board that carries supplied orders away: it rises out of sight
/// and comes back down once the order is delivered. A tap on it collects the delivered order's
/// reward, as the board's Collect does.
/// </summary>
public class HotAirBalloon : TouchableFX
{
	const float FlyHeight = 30f;
	const float FlySeconds = 3f;

	Vector3 groundPos;
	bool away;

	void Awake()
	{
		groundPos = transform.localPosition;
	}

	public void FlyAway()
	{
		if (!away)
		{
			away = true;
			StopAllCoroutines();
			StartCoroutine(Fly(groundPos + Vector3.up * FlyHeight));
		}
	}

	public void Land()
	{
		if (away)
		{
			away = false;
			StopAllCoroutines();
			StartCoroutine(Fly(groundPos));
		}
	}

	public override void OnClick()
	{
		BoardOrderItemData order = ManagerBase<DataManager>.Instance.GetMyAvatar().GetDeliveredOrder();
		if (order != null)
		{
			NetworkHelper.SendBoardOrderRewardCollect(order, transform.position);
		}
	}

	IEnumerator Fly(Vector3 to)
	{
		Vector3 from = transform.localPosition;
		for (float t = 0f; t < 1f; )
		{
			t = Mathf.Clamp01(t + Time.deltaTime / FlySeconds);
			transform.localPosition = from + (to - from) * t;
			yield return null;
		}
	}
}
