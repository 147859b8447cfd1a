/*
 * Drives a gacha-style reveal screen for theme shop picks. One reward at a time goes through
 * EffectStep stages 2, 3 and 4. Each stage runs as a coroutine that ends by polling effectFinish
 * until SetFinishCurrentItem sets it, then resets the layout. ShowAllRewards then lays out one
 * PropThemePickSlot per reward on an arc, fills each through UpdateView, and finally sets up the
 * repeat-pick and exchange buttons. SetThemePickID and SetNextItem must be called first, because
 * the coroutines read themeShopID, themeEvntID and pickRef.
 */
using Core;
using QuavaRix;
using QuavaRix.Blueprint;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One reward tile in the summary arc; UpdateView fills it once, after the widget instantiates it.
/// </summary>
public class PropThemePickSlot : MonoBehaviour
{
	public void UpdateView(ThemeShopPickSet pickSetRef, int count)
	{
		// Only Specialty rewards use the Specialty child; artifacts and tickets both use the
		// Artifact child, and targetView follows the same split.
		transform.Find("Specialty").gameObject.SetActive((pickSetRef.RewardType == ThemeShopItemType.Specialty));
		transform.Find("Artifact").gameObject.SetActive((pickSetRef.RewardType != ThemeShopItemType.Specialty));

		Transform targetView = (pickSetRef.RewardType == ThemeShopItemType.Specialty) ? transform.Find("Specialty") : transform.Find("Artifact");

		if (pickSetRef.RewardType == ThemeShopItemType.Specialty)
		{
			// If the table has no entry, the icon keeps its old texture and no sound plays; the
			// count label and the scale tween below still update.
			Specialty specialtyObj = BlueprintStorage.Instance.Tables.Specialty[pickSetRef.RewardID];

			if (specialtyObj != null)
			{
				ManagerBase<SoundManager>.Instance.PlayUI(0, "2D-Gacha-Crystal", 0.5f);

				UITexture texture = targetView.Find("Icon").GetComponent<UITexture>();
				texture.mainTexture = ResourceHelper.GetFieldDecoIconTextureByName(specialtyObj.BundleNumber, specialtyObj.Exterior);

				ManagerBase<SoundManager>.Instance.PlayUI(0, "2D-Gacha-Special", 0.5f);
			}
		}
		else if (pickSetRef.RewardType == ThemeShopItemType.Artifact)
		{
			Artifact artifactObj = BlueprintStorage.Instance.Tables.Artifact[pickSetRef.RewardID];
			
			if (artifactObj != null)
			{
				ManagerBase<SoundManager>.Instance.PlayUI(0, "2D-Gacha-Buble", 0.6f);

				UITexture texture = targetView.Find("Icon").GetComponent<UITexture>();
				texture.mainTexture = ResourceHelper.GetFieldDecoIconTextureByName(artifactObj.BundleNumber, artifactObj.Exterior);
			}
		}
		else if (pickSetRef.RewardType == ThemeShopItemType.Ticket)
		{
			// 티켓
			UITexture texture = targetView.Find("Icon").GetComponent<UITexture>();

            Ticket ticket = BlueprintStorage.Instance.Tables.Ticket[pickSetRef.RewardID];
            if (ticket != null)
                texture.mainTexture = ResourceHelper.GetTicketIconTextureByTicketRef(ticket);
		}
		transform.Find("Label").GetComponent<UILabel>().text = NumberExternsions.ToNumberString(count);
		transform.GetComponent<TweenScale>().enabled = true;
	}
}

public class PropThemePickWidget : WidgetBase
{
	/// <summary>
	/// Prefab that AllRewardsEffect instantiates under Child/All once per reward; it must carry a
	/// PropThemePickSlot.
	/// </summary>
	public GameObject themePickSlot;

	private PropStoreThemePick pickObject;
	private Action finishAction;

	/// <summary>
	/// Set by SetFinishCurrentItem and cleared by SetNextItem; the polling loop in EffectNextStep
	/// reads it to know when to reset the layout.
	/// </summary>
	private bool effectFinish = false;
	/// <summary>
	/// True once the all-rewards coroutine has started, so a tap only turns on skipping during that
	/// display.
	/// </summary>
	private bool isAllRewardAnim = false;
	/// <summary>
	/// When set, the all-rewards loop waits one frame per step instead of 0.3 seconds.
	/// </summary>
	private bool isAllRewardSkip = false;
	/// <summary>
	/// Set one second after the buttons are laid out; until then OnTouchForSkip does not run
	/// finishAction.
	/// </summary>
	private bool isAllReward = false;
    private int themeEvntID = 0;
    private int themeShopID = 0;
	private ThemeShopPickSet pickRef;
	private int count = 0;

	/// <summary>
	/// Blocks a second buy or completion request; only ResetLayOut clears it.
	/// </summary>
	private bool isRequest;

	/// <summary>
	/// Starts the gacha music and stops ambience, then hides everything until a reveal stage or the
	/// all-rewards display shows it.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		ManagerBase<SoundManager>.Instance.PlayUI(0, "2D-Gacha-WizSpawn", 0.6f);
		ManagerBase<SoundManager>.Instance.PlayBackground(0, "BGM-Gacha-New", 0.3f);
		ManagerBase<SoundManager>.Instance.StopAmbience();
		ResetLayOut();
	}

	/// <summary>
	/// Hides the item, info and button views and turns off their tweens. It runs on start, after
	/// each single reveal ends, and before the all-rewards display.
	/// </summary>
	private void ResetLayOut()
	{
		isRequest = false;
		Transform itemView = transform.Find("Child/Item");
		Transform infoView = transform.Find("Child/Info");

		itemView.gameObject.SetActive(false);
		infoView.gameObject.SetActive(false);

		itemView.GetComponent<TweenScale>().enabled = false;
		itemView.GetComponent<TweenPosition>().enabled = false;

		transform.Find("Child/Buttons").gameObject.SetActive(false);
	}

	public void SetThemePickID(int themeEvntID, int themeShopID)
	{
		this.themeEvntID = themeEvntID;
		this.themeShopID = themeShopID;
	}

	/// <summary>
	/// The scene object should carry PropStoreThemePick; OnTouchForSkip checks for null, so if the
	/// component is missing, skips are simply not forwarded.
	/// </summary>
	public void SetPickSceneObject(GameObject sceneObj)
	{
		pickObject = sceneObj.GetComponent<PropStoreThemePick>();
	}

	/// <summary>
	/// Stores the next reward, stops any running reveal coroutine, and parks the item view hidden
	/// at local y 150, so stage 3 can move it up to 240.
	/// </summary>
	public void SetNextItem(ThemeShopPickSet pickRef, int count)
	{
		this.pickRef = pickRef;
		this.count = count;

		effectFinish = false;
		StopAllCoroutines();

		Transform itemView = transform.Find("Child/Item");
		Transform infoView = transform.Find("Child/Info");

		itemView.GetComponent<TweenPosition>().enabled = false;
		itemView.localPosition = new Vector3(itemView.localPosition.x, 150, itemView.localPosition.z);

		itemView.gameObject.SetActive(false);
		infoView.gameObject.SetActive(false);
	}

	/// <summary>
	/// The polling loop in EffectNextStep sees this on its next 0.1-second check and resets the
	/// layout.
	/// </summary>
	public void SetFinishCurrentItem()
	{
		effectFinish = true;
	}

	/// <summary>
	/// Restarts the reveal at the given stage; the coroutine of any earlier stage, including its
	/// polling loop, is stopped first.
	/// </summary>
	public void EffectStep(int index, float clipLenth)
	{
		StopAllCoroutines();
		StartCoroutine(EffectNextStep(index, clipLenth));
	}

	/// <summary>
	/// Stage 2 shows only the effect in the frame. Stage 3 shows and raises the item and starts its
	/// sprite animation. Stage 4 reveals the icon and fills the info panel. Any other index goes
	/// straight to the polling loop.
	/// </summary>
	private IEnumerator EffectNextStep(int index, float clipLenth)
	{
		string name = string.Empty;
		string desc = string.Empty;
		int storageCount = 0;
		int needCount = 0;

		Transform itemView = transform.Find("Child/Item");
		Transform infoView = transform.Find("Child/Info");
		// Tickets share the Artifact view with artifacts.
		Transform targetView = (pickRef.RewardType != ThemeShopItemType.Specialty) ? itemView.Find("Artifact") : itemView.Find("Specialty");

		if (index == 2)
		{
			// View Reset
			itemView.Find("Artifact").gameObject.SetActive((pickRef.RewardType != ThemeShopItemType.Specialty));
			itemView.Find("Specialty").gameObject.SetActive((pickRef.RewardType == ThemeShopItemType.Specialty));

			itemView.Find("Label").GetComponent<UILabel>().text = string.Empty;

			targetView.Find("Effect").gameObject.SetActive(true);
			targetView.Find("Frame").gameObject.SetActive(false);
			targetView.Find("Icon").gameObject.SetActive(false);
		}
		else if (index == 3)
		{
			itemView.gameObject.SetActive(true);
			// Waiting one frame after activation lets the object become active before LeanTween
			// moves it.
			yield return null;
			LeanTween.moveLocalY(itemView.gameObject, 240, 0.3f).setEase(LeanTweenType.easeInOutBack);
			// The 0.3-second wait matches the tween length, so the sound and the frame change come
			// as the move ends.
			yield return new WaitForSeconds(0.3f);

			if (pickRef.RewardType == ThemeShopItemType.Specialty)
			{
				ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Avatar-MakeOver", 0.7f);
			}
			else if (pickRef.RewardType == ThemeShopItemType.Artifact)
			{
				ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-HudMenu-SlideUp", 0.3f);
			}

			targetView.Find("Effect").gameObject.SetActive(false);
			targetView.Find("Frame").gameObject.SetActive(true);

			targetView.Find("Anim").gameObject.SetActive(true);
			targetView.Find("Anim").GetComponent<UISpriteAnimation>().Play();
			itemView.GetComponent<TweenScale>().enabled = true;
		}
		else if (index == 4)
		{
			if (pickRef.RewardType == ThemeShopItemType.Specialty)
			{
				ManagerBase<SoundManager>.Instance.PlayUI(0, "2D-Gacha-Crystal", 0.5f);
			}
			else if (pickRef.RewardType == ThemeShopItemType.Artifact)
			{
				ManagerBase<SoundManager>.Instance.PlayUI(0, "2D-Gacha-Buble", 0.6f);
			}

			ManagerBase<SoundManager>.Instance.PlayUI(0, "2D-Gacha-WizPick", 0.9f);
			
			targetView.Find("Icon").gameObject.SetActive(true);

			if (pickRef.RewardType == ThemeShopItemType.Specialty)
			{
				Specialty specialtyObj = BlueprintStorage.Instance.Tables.Specialty[pickRef.RewardID];

				if (specialtyObj != null)
				{
					UITexture texture = itemView.Find("Specialty/Icon").GetComponent<UITexture>();
					texture.mainTexture = ResourceHelper.GetFieldDecoIconTextureByName(specialtyObj.BundleNumber, specialtyObj.Exterior);

					name = specialtyObj.L10N().ExtName;
					desc = specialtyObj.L10N().Desc;
				}

				// The gauge compares the unused copies the avatar holds with the quantity the
				// exchange table asks for.
				storageCount = ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedSpecialtyMakerCount(specialtyObj.ID);
				needCount = FindThemeShopExchange(pickRef.RewardID);
			}
			else if (pickRef.RewardType == ThemeShopItemType.Artifact)
			{
				Artifact artifactObj = BlueprintStorage.Instance.Tables.Artifact[pickRef.RewardID];

				if (artifactObj != null)
				{
					UITexture texture = itemView.Find("Artifact/Icon").GetComponent<UITexture>();
					texture.mainTexture = ResourceHelper.GetFieldDecoIconTextureByName(artifactObj.BundleNumber, artifactObj.Exterior);

					name = artifactObj.L10N().ExtName;
					desc = artifactObj.L10N().Desc;
				}

				storageCount = ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount(artifactObj.ID);
				needCount = FindThemeShopExchange(pickRef.RewardID);
			}
			else if (pickRef.RewardType == ThemeShopItemType.Ticket)
			{
				// 티켓
				UITexture texture = targetView.Find("Icon").GetComponent<UITexture>();

				Ticket ticket = BlueprintStorage.Instance.Tables.Ticket[pickRef.RewardID];
				if (ticket != null)
				{
					texture.mainTexture = ResourceHelper.GetTicketIconTextureByTicketRef(ticket);

					name = ticket.L10N().ExtName;
					desc = ticket.L10N().Desc;
				}
                storageCount = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefID(pickRef.RewardID);
                needCount = FindThemeShopExchange(pickRef.RewardID);
            }

			itemView.Find("Label").GetComponent<UILabel>().text = NumberExternsions.ToNumberString(count);
			itemView.GetComponent<TweenPosition>().enabled = true;

			infoView.gameObject.SetActive(true);

			infoView.Find("Name").GetComponent<UILabel>().text = name;
			infoView.Find("Desc").GetComponent<UILabel>().text = desc;
			// needCount is 0 when no exchange record lists the item. Example: holding 3 of a
			// needed 10 gives a gauge value of 0.3, with the two counts joined by a slash.
			infoView.Find("Gauge").GetComponent<UISlider>().value = ((float)storageCount / (float)needCount);
			infoView.Find("Gauge/Rate").GetComponent<UILabel>().text = (NumberExternsions.ToNumberString(storageCount) + "/" + NumberExternsions.ToNumberString(needCount));

			if (pickRef.RewardType == ThemeShopItemType.Specialty)
			{
				ManagerBase<SoundManager>.Instance.PlayUI(0, "2D-Gacha-Special", 0.5f);
			}

			targetView.Find("Anim").gameObject.SetActive(false);
			yield return new WaitForSeconds(0.3f);
		}

		// Every stage ends here and keeps its shown state until effectFinish is set, checking
		// every 0.1 seconds.
		while (true)
		{
			if (effectFinish)
			{
				ResetLayOut();
				yield break;
			}

			yield return new WaitForSeconds(0.1f);
		}
	}

	public void ShowAllRewards(Dictionary<ThemeShopPickSet, int> rewardItemList)
	{
		ResetLayOut();
		StartCoroutine(AllRewardsEffect(rewardItemList));
	}

	private IEnumerator AllRewardsEffect(Dictionary<ThemeShopPickSet, int> rewardItemList)
	{
		// Waits one frame after ResetLayOut before building the tiles.
		yield return null;

		isAllRewardAnim = true;
		ManagerBase<SoundManager>.Instance.PlayUI(0, "2D-Gacha-Stop", 0.2f);

		int index = 0;
		foreach (KeyValuePair<ThemeShopPickSet, int> pair in rewardItemList)
		{
			Vector2 localPos = CalcPosByRewardCount(rewardItemList.Count, index);
			GameObject emptySlot = NGUITools.AddChild((transform.Find("Child/All").gameObject), themePickSlot);
			emptySlot.name = index.ToString("D2");
			emptySlot.transform.localPosition = localPos;

			// Each tile waits both before and after it is filled: 0.3 seconds each time normally,
			// one frame when skipping. Five rewards therefore take about three seconds unskipped.
			if (!isAllRewardSkip)
			{
				yield return new WaitForSeconds(0.3f);
			}
			else
			{
				yield return null;
			}

			emptySlot.GetComponent<PropThemePickSlot>().UpdateView(pair.Key, pair.Value);

			index++;

			if (!isAllRewardSkip)
			{
				yield return new WaitForSeconds(0.3f);
			}
			else
			{
				yield return null;
			}
		}

		// Buttons appear only when the theme shop record exists; otherwise only the final
		// one-second wait runs.
		ThemeShop themePick = BlueprintStorage.Instance.Tables.ThemeShop[themeShopID];
		if (themePick != null)
		{
			transform.Find("Child/Buttons").gameObject.SetActive(true);
            // Tutorial mode hides both repeat-pick buttons.
            if (ManagerBase<UIManager>.Instance.IsTutorialMode())
            {
				transform.Find("Child/Buttons/1").gameObject.SetActive(false);
				transform.Find("Child/Buttons/2").gameObject.SetActive(false);
			}
            else
            {
				ThemeShopEvent themeEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().ThemeShopEventList.Find((ThemeShopEvent obj) => obj.ThemeShopEventRef == themeEvntID);
				int ticketQty = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefType(TicketType.ThemeShop);

				Transform pick01 = this.transform.Find("Child/Buttons/1");
				pick01.Find("Count").GetComponent<UILabel>().text = NumberExternsions.ToNumberString(themeEvent.CostTicketQtyPick1);
				// A pick button shows only when the held tickets strictly exceed its cost; holding
				// exactly the cost hides it.
				pick01.gameObject.SetActive(ticketQty > themeEvent.CostTicketQtyPick1);

				Transform pick02 = this.transform.Find("Child/Buttons/2");
				pick02.Find("Count").GetComponent<UILabel>().text = NumberExternsions.ToNumberString(themeEvent.CostTicketQtyPick2);
				pick02.gameObject.SetActive(ticketQty > themeEvent.CostTicketQtyPick2);
			}


            // Button 3 starts hidden. It appears if any exchange record for this shop can already
            // be paid from unused artifacts or specialties; ticket-type records are not checked.
            transform.Find("Child/Buttons/3").gameObject.SetActive(false);
			// 추가 메뉴
			foreach (KeyValuePair<int, ThemeShopExchange> exchange in BlueprintStorage.Instance.Tables.ThemeShopExchange.Records)
			{
				if (themeShopID == exchange.Value.ThemeShop)
				{
					if (exchange.Value.Type == ThemeShopItemType.Artifact)
					{
						if (ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount(exchange.Value.ItemID) >= exchange.Value.ItemQty)
						{
							transform.Find("Child/Buttons/3").gameObject.SetActive(true);
							break;
						}
					}
					else if (exchange.Value.Type == ThemeShopItemType.Specialty)
					{
						if (ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedSpecialtyMakerCount(exchange.Value.ItemID) >= exchange.Value.ItemQty)
						{
							transform.Find("Child/Buttons/3").gameObject.SetActive(true);
							break;
						}
					}
				}
			}
			transform.Find("Child/Buttons").GetComponent<UIGrid>().Reposition();
		}

		// wait grid anim
		yield return new WaitForSeconds(1.0f);

		isAllReward = true;
	}

	/// <summary>
	/// Places tiles on an arc of radius 500 centred at (0, 80), with slot indices centred on zero
	/// so the middle tile sits at the top. Example: three rewards give slots -1, 0 and 1. Index 0
	/// gets angle -0.3316, so x = round(500 × -0.3256) = -163 and y = round(500 × 0.9455) + 80 =
	/// 553. The middle tile lands at (0, 580).
	/// </summary>
	private Vector2 CalcPosByRewardCount(int total, int index)
	{
		float slotIndex = 0.0f;
		if (total % 2 == 0)
		{
			// For even totals the integer half is shifted by 0.5. Four rewards get slots -1.5,
			// -0.5, 0.5 and 1.5, so no tile sits at the centre.
			slotIndex = index - ((total / 2) - 0.5f);
		}
		else
		{
			slotIndex = index - (total / 2);
		}

		// Per-slot angle in radians, as Mathf.Sin and Mathf.Cos expect.
		float anglePer = 0.33161256f;
		int radius = 500;

		float angle = anglePer * slotIndex;
		int x = Mathf.RoundToInt(radius * Mathf.Sin(angle));
		int y = Mathf.RoundToInt(radius * Mathf.Cos(angle)) + 80;

		return new Vector2(x, y);
	}

	public void SetFinishAction(Action nextFun)
	{
		finishAction = nextFun;
	}

	/// <summary>
	/// Restores the background music and ambience that Start replaced and stopped.
	/// </summary>
	public override void Hide()
	{
		base.Hide();
		ManagerBase<SoundManager>.Instance.PlayBgmAndAmbienceSound();
	}

	/// <summary>
	/// Forwards the skip to the pick scene object and speeds up the all-rewards display while it
	/// runs. Only once that display has finished does it run finishAction.
	/// </summary>
	public void OnTouchForSkip()
	{
		if (pickObject != null)
		{
			pickObject.SetSkip();
		}

		if (isAllRewardAnim)
		{
			isAllRewardSkip = true;
		}

		if (!isAllReward)
		{
			return;
		}

		if (finishAction != null)
		{
			finishAction();
		}
	}

	/// <summary>
	/// Returns the ItemQty of the first exchange record, in table enumeration order, whose ItemID
	/// matches, whatever its ThemeShop or type; returns 0 when none match.
	/// </summary>
	private int FindThemeShopExchange(int itemRefID)
	{
		foreach (KeyValuePair<int, ThemeShopExchange> exchange in BlueprintStorage.Instance.Tables.ThemeShopExchange.Records)
		{
			if (itemRefID == exchange.Value.ItemID)
			{
				return exchange.Value.ItemQty;
			}
		}

		return 0;
	}

	// UI Callback
	public void OnClickPickButton(GameObject button)
	{
		// finishAction runs on every click, before the isRequest guard, so it also runs for
		// repeated clicks.
		if (finishAction != null)
		{
			finishAction();
		}

		// The button's name is parsed as the pick number; 1 buys Pick1 and any other value buys
		// Pick2.
		int pick = int.Parse(button.name);
		
		// Only the first click sends a request; isRequest stays set until ResetLayOut.
		if (isRequest == true)
        {
			return;
        }

		ThemeShop themePick = BlueprintStorage.Instance.Tables.ThemeShop[themeShopID];
		if (pick == 1)
		{
			NetworkHelper.SendThemeShopEventBuy(themePick.Pick1, themeEvntID, themeShopID);
		}
		else
		{
			NetworkHelper.SendThemeShopEventBuy(themePick.Pick2, themeEvntID, themeShopID);
		}

		isRequest = true;
	}

	public void OnClickCompleteButton()
	{
		if (finishAction != null)
		{
			finishAction();
		}

		if (isRequest == true)
		{
			return;
		}

		// Instead of sending a request, asks the store widget to switch its pick set view.
		PropStoreWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<PropStoreWidget>("Prop Store Widget");
		if (widget != null)
		{
			widget.OnChangePickSetView();
		}

		isRequest = true;
	}

	private void OnNavigateBack()
	{
		// Back navigation acts like a tap on the screen.
		OnTouchForSkip();
	}
}
