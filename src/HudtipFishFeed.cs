/*
 * A tooltip with a fish-feed refill countdown. OnUpdateView starts a coroutine that runs once per
 * real-time second, ignoring time scale. Each pass shows either the max-count text with the "Off"
 * sprite or the time left until the next refill. The loop ends once the player is in their own
 * town. Expanding shows a backscreen that hides the tooltip.
 */
using UnityEngine;
using QuavaRix.Blueprint;

public class HudtipFishFeed : PopupBaseTooltip
{
	protected override void Start()
	{
		base.Start();

		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnBeginExpand()
	{
		ManagerBase<WidgetManager>.Instance.ShowBackscreen(NGUITools.FindInParents<UIPanel>(gameObject), GOAction.New(gameObject).OnLive(() =>
		{
			Hide();
		}));
	}

	protected override void OnBeginShrink()
	{
		ManagerBase<WidgetManager>.Instance.HideBackscreen();
	}

	protected override void OnUpdateView()
	{
		StartCoroutine(UpdateFeed());
	}

	System.Collections.IEnumerator UpdateFeed()
	{
		MyAvatarData avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();
		while (!ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			bool maxCount = avatarData.AquariumFeed.AquariumFishFeedCount >= BlueprintStorage.Const.MaxFeedCount;
			Transform timeT = viewTransform.Find("Frame/Inner1/Button");
			string time;
			if (maxCount)
			{
				time = StringUtil.GetUIString("HudFishFeed_MaxCount");
				timeT.GetComponent<UISprite>().spriteName = "Main_ContentBg_InBallo5Off";
			}
			else
			{
				// The time left is the last refill time plus FeedCoolTime minus the network time.
				// For example, a last refill at 10:00 with a 30-minute cool time, checked at
				// 10:20, shows 10 minutes.
				System.TimeSpan cooltimeLeft = avatarData.AquariumFeed.AquariumFishFeedLastUpdateAt + BlueprintStorage.Const.FeedCoolTime - ManagerBase<NetworkManager>.Instance.Now;
				time = StringUtil.GetShortTimeSpanString(cooltimeLeft);
				timeT.GetComponent<UISprite>().spriteName = "Main_ContentBg_InBallo5";
			}

			timeT.Find("Label").GetComponent<UILabel>().text = time;

			yield return new WaitForSecondsRealtime(1f);
		}
	}
}
