/*
 * A tooltip for the specialty hand count. OnUpdateView fills a description with the full cool time
 * and MaxHandCount, then starts a real-time one-second loop. The loop shows a max text, a
 * cooldown, or a cooldown plus a crystal skip cost when no hands are left, and it runs until the
 * player is in their own town. Skipping spends crystals through a network request, guarded by
 * isLockedCoolTime, then calls OnUpdateView again, which rewrites the description and restarts the
 * loop.
 */
using UnityEngine;
using QuavaRix.Blueprint;

public class HudtipSpecialty : PopupBaseTooltip
{
	/// <summary>
	/// True between sending a skip request and its response, so that repeated taps do not send it
	/// twice.
	/// </summary>
	bool isLockedCoolTime;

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
		// The HudSpecialty_Desc2 expression is filled with the full cool time text and the maximum
		// hand count as a string.
		viewTransform.Find("Frame/Desc2").GetComponent<UILabel>().text = ManagerBase<DataManager>.Instance.Blackboard.GetStringFromExpr(StringUtil.GetUIString("HudSpecialty_Desc2"), StringUtil.GetFullTimeSpanString(BlueprintStorage.Const.HandCoolTime), BlueprintStorage.Const.MaxHandCount.ToString());
		StartCoroutine(UpdateLetterPaper());
	}

	int GetCrystalCost(System.DateTime endAt)
	{
		return DataHelper.CalcCrystalOnSkipSpecialtyHand(endAt);
	}

	System.Collections.IEnumerator UpdateLetterPaper()
	{
		MyAvatarData avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();
		while (!ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			bool maxCount = avatarData.MyHandInfo.HandCount >= BlueprintStorage.Const.MaxHandCount;
			Transform timeT = viewTransform.Find("Frame/Inner1/Button");
			Transform crystal = viewTransform.Find("Frame/Inner1/Crystal");
			string time;
			if (maxCount)
			{
				time = StringUtil.GetUIString("HudSpecialty_MaxCount");
				timeT.GetComponent<UISprite>().spriteName = "Main_ContentBg_InBallo5Off";

				timeT.localPosition = new Vector3(0, timeT.localPosition.y, timeT.localPosition.z);
				crystal.gameObject.SetActive(false);
			}
			else
			{
				// The time left is LastUpdateAt plus HandCoolTime minus the network time. For
				// example, 09:00 plus 60 minutes, checked at 09:45, leaves 15 minutes.
				System.TimeSpan cooltimeLeft = avatarData.MyHandInfo.LastUpdateAt + BlueprintStorage.Const.HandCoolTime - ManagerBase<NetworkManager>.Instance.Now;
				time = StringUtil.GetShortTimeSpanString(cooltimeLeft);
				timeT.GetComponent<UISprite>().spriteName = "Main_ContentBg_InBallo5";

				// At zero hands the button moves 20 units left to make room for the crystal cost
				// label. Otherwise it stays at x 0 with the cost hidden.
				if (avatarData.MyHandInfo.HandCount == 0)
				{
					timeT.localPosition = new Vector3(-20, timeT.localPosition.y, timeT.localPosition.z);
					crystal.gameObject.SetActive(true);

					crystal.Find("Value").GetComponent<UILabel>().text = GetCrystalCost(avatarData.MyHandInfo.LastUpdateAt + BlueprintStorage.Const.HandCoolTime).ToString();
				}
				else
				{
					timeT.localPosition = new Vector3(0, timeT.localPosition.y, timeT.localPosition.z);
					crystal.gameObject.SetActive(false);
				}
			}
			timeT.Find("Label").GetComponent<UILabel>().text = time;

			yield return new WaitForSecondsRealtime(1f);
		}
	}

	public void OnClickSkipCoolTime()
	{
		MyAvatarData avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();

		int cost = GetCrystalCost(avatarData.MyHandInfo.LastUpdateAt + BlueprintStorage.Const.HandCoolTime);

		// When crystals are short, the shop opens regardless of the lock. When crystals are
		// enough, the lock decides whether to send.
		if (avatarData.Money.Crystal >= cost)
		{
			if (isLockedCoolTime)
			{
				return;
			}

			isLockedCoolTime = true;

			NetworkHelper.SendAvatarSpecialtyMakerHandCoolTimeSkip(cost, GOAction.New(gameObject).OnLive(() =>
			{
				isLockedCoolTime = false;
				OnUpdateView();
			}));
		}
		else
		{
			ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
		}
	}
}
