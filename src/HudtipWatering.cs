/*
 * A tooltip with a watering-bucket countdown. OnUpdateView starts a coroutine that, once per
 * real-time second and until the player is in their own town, shows the max text with the "Off"
 * sprite when the bucket count is at MaxWaterCount. Otherwise it shows the time until the next
 * refill. Expanding adds a backscreen that hides the tooltip.
 */
using UnityEngine;
using QuavaRix.Blueprint;

public class HudtipWatering : PopupBaseTooltip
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
		StartCoroutine(UpdateWater());
	}

	System.Collections.IEnumerator UpdateWater()
	{
		MyAvatarData avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();
		while (!ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			bool maxCount = avatarData.WaterBucket.FarmWaterBucketCount >= BlueprintStorage.Const.MaxWaterCount;
			Transform timeT = viewTransform.Find("Frame/Inner1/Button");
			string time;
			if (maxCount)
			{
				time = StringUtil.GetUIString("HudWater_MaxCount");
				timeT.GetComponent<UISprite>().spriteName = "Main_ContentBg_InBallo5Off";
			}
			else
			{
				// The time left is the last bucket update plus WaterCoolTimeMin minus the network
				// time. For example, 14:00 plus 20 minutes, checked at 14:05, shows 15 minutes.
				System.TimeSpan cooltimeLeft = avatarData.WaterBucket.FarmWaterBucketLastUpdateAt + BlueprintStorage.Const.WaterCoolTimeMin - ManagerBase<NetworkManager>.Instance.Now;
				time = StringUtil.GetShortTimeSpanString(cooltimeLeft);
				timeT.GetComponent<UISprite>().spriteName = "Main_ContentBg_InBallo5";
			}

			timeT.Find("Label").GetComponent<UILabel>().text = time;

			yield return new WaitForSecondsRealtime(1f);
		}
	}
}
