/*
 * A tooltip for letter paper. Once per real-time second, until the player is in their own town, it
 * shows a max-count text, a cooldown, or a cooldown plus a crystal skip cost when no paper is
 * left. The write button is enabled only while paper remains. Skipping spends crystals through a
 * network request, guarded by isLockedCoolTime, and then refreshes the view. Writing checks the
 * player's location, the tile and the town's letter cap before opening the letter or guide widget.
 */
using UnityEngine;
using QuavaRix.Blueprint;

public class HudtipLetter : PopupBaseTooltip
{
	/// <summary>
	/// Set while a skip request is in flight so that repeated taps send only one request. The
	/// response callback clears it.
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
		StartCoroutine(UpdateLetterPaper());
	}

	int GetCrystalCost(System.DateTime endAt)
	{
		return DataHelper.CalcCrystalOnSkipLetterWaiting(endAt);
	}

	System.Collections.IEnumerator UpdateLetterPaper()
	{
		MyAvatarData avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();
		while (!ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			// A count at or above MaxLetterCount shows the "Off" sprite and hides the skip cost.
			bool maxCount = avatarData.LetterPaper.LetterPaperCount >= BlueprintStorage.Const.MaxLetterCount;
			Transform timeT = viewTransform.Find("Frame/Inner1/Button");
			Transform crystal = viewTransform.Find("Frame/Inner1/Crystal");
			string time;
			if (maxCount)
			{
				time = StringUtil.GetUIString("HudLetter_MaxCount");
				timeT.GetComponent<UISprite>().spriteName = "Main_ContentBg_InBallo5Off";

				timeT.localPosition = new Vector3(0, timeT.localPosition.y, timeT.localPosition.z);
				crystal.gameObject.SetActive(false);
			}
			else
			{
				System.TimeSpan cooltimeLeft = avatarData.LetterPaper.LetterPaperLastUpdateAt + BlueprintStorage.Const.LetterCoolTime - ManagerBase<NetworkManager>.Instance.Now;
				time = StringUtil.GetShortTimeSpanString(cooltimeLeft);
				timeT.GetComponent<UISprite>().spriteName = "Main_ContentBg_InBallo5";

				// With no paper left, the button moves 20 units left to make room for the crystal
				// cost. Otherwise it stays at x 0 and the cost is hidden.
				if (avatarData.LetterPaper.LetterPaperCount == 0)
				{
					timeT.localPosition = new Vector3(-20, timeT.localPosition.y, timeT.localPosition.z);
					crystal.gameObject.SetActive(true);

					// The cost is computed from the cooldown's end time, which is the last update
					// plus LetterCoolTime.
					crystal.Find("Value").GetComponent<UILabel>().text = GetCrystalCost(avatarData.LetterPaper.LetterPaperLastUpdateAt + BlueprintStorage.Const.LetterCoolTime).ToString();
				}
				else
				{
					timeT.localPosition = new Vector3(0, timeT.localPosition.y, timeT.localPosition.z);
					crystal.gameObject.SetActive(false);
				}
			}
			timeT.Find("Label").GetComponent<UILabel>().text = time;
			viewTransform.Find("Frame/WriteButton").GetComponent<TButtonEnabler>().enableButton = avatarData.LetterPaper.LetterPaperCount > 0;

			yield return new WaitForSecondsRealtime(1f);
		}
	}

	public void OnClickSkipCoolTime()
	{
		MyAvatarData avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();

		int cost = GetCrystalCost(avatarData.LetterPaper.LetterPaperLastUpdateAt + BlueprintStorage.Const.LetterCoolTime);

		// The crystal check runs before the lock, so a player short on crystals is sent to the
		// shop even while a request is pending. A successful response calls OnUpdateView, which
		// starts a new refresh coroutine.
		if (avatarData.Money.Crystal >= cost)
		{
			if (isLockedCoolTime)
			{
				return;
			}

			isLockedCoolTime = true;

			NetworkHelper.SendLetterPaperAddNow(cost, GOAction.New(gameObject).OnLive(() =>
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

	public void OnClickWrite()
	{
		// Hides the tooltip first, so it is closed on every branch below.
		Hide();

		if (!ManagerBase<DataManager>.Instance.IsOutdoor())
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_CannotDropLetterInBuilding");
			return;
		}

		PlayerCharacter plyr = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		Grid grid = plyr.currentGrid;
		// Writing needs the player's grid to be droppable and unoccupied, and the town's letter
		// count to be below LetterCountMax. Any other tile opens the guide in Letter mode.
		if (grid != null && grid.TestGridAttribute(GridAttributes.Droppable) && !grid.HasOccupant())
		{
			if (ManagerBase<DataManager>.Instance.GetLetterCount() >= BlueprintStorage.Instance.GetConstantInt(ConstantType.LetterCountMax))
			{
				ManagerBase<DialogManager>.Instance.SpeakMessage("MPC_TooManyLetters");
			}
			else
			{
				ManagerBase<UIManager>.Instance.ChangeToGUIView<LetterWidget>("Letter Widget", GUIViewOption.Default, (widget) =>
				{
					widget.SetWriteMode();
				});
			}
		}
		else
		{
			ManagerBase<UIManager>.Instance.ChangeToGUIView<LetterGuideWidget>("Letter Guide Widget", GUIViewOption.Default, (widget) =>
			{
				widget.SetMode(UILetterType.Letter);
			});
		}
	}
}
