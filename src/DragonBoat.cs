/*
 * Drives one boat slot of a delivery screen. SetBoatData chooses which child panel to show
 * (Disable, Empty, Exist or RemainTime) from the player's level, how many boats are owned and
 * whether the player is in their own town. UpdateDragonBoatInfo then fills the send view or the
 * receive view from the BoatData stored under dragonBoatIndex. Boats that are supplied but not yet
 * due run the UpdateRemainingTime coroutine, and tweens slide the boat views in and out. isLockKey
 * blocks cell clicks and time skips while a tween or skip request runs, and build, reward, skip
 * and help actions are passed to DragonBoatWidget or NetworkHelper.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DragonBoat : MonoBehaviour {

	/// <summary>
	/// Key into boatDic and the index passed to the widget; SetBoatData compares it with
	/// boatDic.Count, so with 2 boats owned, index 3 shows the build button and index 4 or higher
	/// shows an empty slot.
	/// </summary>
	public int dragonBoatIndex;
	private QuavaRix.Blueprint.Boat boatTableData;
	private Dictionary<int, BoatData> boatDic;
	private BoatData boat;
	/// <summary>
	/// Set while a tween or skip request is running; OnClickCell and OnClickTimeSkip return early
	/// while it is true, and FinishTweenMove or the skip callbacks clear it.
	/// </summary>
	private bool isLockKey = false;
	/// <summary>
	/// When true, the next move-in tween gets duration 0, so the boat appears in place at once;
	/// StartTweenMove clears it after that first use.
	/// </summary>
	private bool isInit = false;
	/// <summary>
	/// Most recent tween, destroyed by FinishTweenMove when it ends.
	/// </summary>
	private TweenPosition tween;

	/// <summary>
	/// Runs while the boat is SupplyDone, refreshing once a second; when RewardAt passes it calls
	/// UpdateDragonBoatInfo(true), which shows the receive view, and the coroutine ends. It also
	/// ends as soon as the state is anything else.
	/// </summary>
	IEnumerator UpdateRemainingTime( ) {
		while(true) {
			DateTime now = ManagerBase<NetworkManager>.Instance.Now;
			int maxTime = boat.TradingTimeMinute;
			if (boat.BoatState == QuavaRix.BoatState.SupplyDone) {
				if(boat.RewardAt < now) {
					UpdateDragonBoatInfo(true);
					yield break;
				} else {
					// The skip cost depends on RewardAt, so it is recalculated on every tick to
					// match the falling remaining time.
					int crystal = DataHelper.CalcCrystalOnSkipProductionTime(boat.RewardAt);
					{
						transform.Find("RemainTime/Button-Skip/Qty").GetComponent<UILabel>().text = crystal.ToNumberString();
					}
					TimeSpan remainTime = boat.RewardAt - now;
					{
						UILabel timeLabel = transform.Find("RemainTime/Label").GetComponent<UILabel>();
						timeLabel.text = StringUtil.GetUIString("DragonBoat_RemainTime2", StringUtil.GetShortTimeSpanString(remainTime, false));
					}
					{
						UISlider progress = transform.Find("RemainTime/Progress").GetComponent<UISlider>();
						// Fraction of the trading time still left, so the bar empties as time runs
						// out: for example 30 minutes left of 120 gives 0.25.
						progress.value = (float)remainTime.TotalMinutes / maxTime;
					}
					yield return new WaitForSeconds(1.0f);
				}
			} else {
				yield break;
			}
		}
	}
	/// <summary>
	/// If coins cover PriceCoin the build is sent at once; otherwise CrystalPayment is opened for
	/// the full price, and its OnLive callback sends the build.
	/// </summary>
	public void OnClickBuildBoat(){
		int coin = ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin;
		bool isEnough = coin >= boatTableData.PriceCoin;

		if(isEnough) {
			SendBuildBoat();
		}
		else {
			ManagerBase<WidgetManager>.Instance.CrystalPayment(
				"CrystalPayment_LackGoods", null, boatTableData.PriceCoin, 0, 
				GOAction.New(gameObject)
				.OnLive(()=>{SendBuildBoat();})
				);
		}
	}

	/// <summary>
	/// Does nothing if the DragonBoat Widget is not found.
	/// </summary>
	void SendBuildBoat() {
		DragonBoatWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<DragonBoatWidget>("DragonBoat Widget");
		if(widget != null) {
			widget.BuildBoat(dragonBoatIndex);
		}
	}

	/// <summary>
	/// isInit is stored for StartTweenMove; boatDic is fetched again on every call, so the count
	/// and lookups use the current boat list.
	/// </summary>
	public void SetBoatData(int index, QuavaRix.Blueprint.Boat data, bool isMove, bool isInit){
		this.isInit = isInit;

		boatDic = ManagerBase<DataManager>.Instance.GetBoatList();
		dragonBoatIndex = index;
		boatTableData = data;

		//내 마을
		if(ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			//배조선 가능 레벨
			if(boatTableData.Lv > ManagerBase<DataManager>.Instance.GetMyAvatar().Level)
			{
				// The slot's boat needs a higher level than the avatar has, so only Disable is
				// shown, with the required level.
				transform.Find("Exist").gameObject.SetActive(false);
				transform.Find("Empty").gameObject.SetActive(false);
				transform.Find("RemainTime").gameObject.SetActive(false);
				transform.Find("Disable").gameObject.SetActive(true);
				transform.Find("Disable/Qtys").GetComponent<UILabel>().text = StringUtil.GetLevel(boatTableData.Lv);
			}
			//배조선 가능 레벨
			else
			{
				// Slot index is greater than the owned count: no boat exists yet; only the next
				// slot (Count == index - 1) offers the build button with its coin price.
				transform.Find("Disable").gameObject.SetActive(false);

				//빈배
				if(boatDic.Count < index)
				{
					// Both the boat view and the timer are hidden because no boat exists at this
					// index.
					transform.Find("Exist").gameObject.SetActive(false);
					transform.Find("RemainTime").gameObject.SetActive(false);


					//빈배 -> 조선 버튼
					if(boatDic.Count == index - 1)
					{
						// Next slot to build: shows the Empty panel with the coin price on the
						// build button.
						transform.Find("Empty").gameObject.SetActive(true);
						transform.Find("Empty/Button-Build/Gold/Qty").GetComponent<UILabel>().text = boatTableData.PriceCoin.ToNumberString();
					}
					//빈배
					else
					{
						transform.Find("Empty").gameObject.SetActive(false);
					}
				}
				//현재 배
				else
				{
					// Slot holds an owned boat, so the Exist panel is filled from its data.
					transform.Find("Empty").gameObject.SetActive(false);
					transform.Find("Exist").gameObject.SetActive(true);
					UpdateDragonBoatInfo(isMove);
				}
			}
		}
		//내마을 아님
		else
		{
			// In another player's town the skip button is hidden, and slots beyond the owned count
			// show Disable with a blank label instead of a level or build button.
			transform.Find("RemainTime/Button-Skip").gameObject.SetActive(false);
			{
				if(boatDic.Count < index)
				{
					//아직 배조선 가능 레벨이 아님
					transform.Find("Exist").gameObject.SetActive(false);
					transform.Find("Empty").gameObject.SetActive(false);
					transform.Find("Disable").gameObject.SetActive(true);
					transform.Find("Disable/Qtys").GetComponent<UILabel>().text = string.Empty;

				}
				else
				{
					transform.Find("Empty").gameObject.SetActive(false);
					transform.Find("Exist").gameObject.SetActive(true);
					UpdateDragonBoatInfo(isMove);
				}
			}
		}
	}

	/// <summary>
	/// Same as the four-argument form with isInit false, so moving views always animate.
	/// </summary>
	public void SetBoatData(int index, QuavaRix.Blueprint.Boat data, bool isMove){
		SetBoatData(index, data, isMove, false);
	}

	/// <summary>
	/// Does nothing when boatDic has no entry for dragonBoatIndex. Otherwise it caches the entry in
	/// boat and fills the receive view (SupplyDone) or the send view (any other state).
	/// </summary>
	void UpdateDragonBoatInfo(bool isMove) {
		if(boatDic.ContainsKey(dragonBoatIndex))
		{
			boat = boatDic[dragonBoatIndex];
			//받을게 있음
			if(boat.BoatState == QuavaRix.BoatState.SupplyDone)
			{
				Transform boatGO = transform.Find("Exist/Boat-Receive");
				boatGO.gameObject.SetActive(true);
				transform.Find("Exist/Boat-Send").gameObject.SetActive(false);

				Transform dragon = boatGO.Find("Dragon");

				// Places the dragon from the reward count: 5 rewards gives x = -400, and 2 rewards
				// gives -400 + 3*87 = -139.
				if(isMove)
					dragon.localPosition = new Vector2(-400 + (5-boat.RewardList.Count)*87, dragon.localPosition.y);

				UIGrid itemGrid = boatGO.Find("ItemGrid").GetComponent<UIGrid>();
                DateTime now = ManagerBase<NetworkManager>.Instance.Now;

				// Reward already due: the timer is hidden and one grid slot per reward is shown,
				// with extra slots turned off.
				if(boat.RewardAt < now)
				{
					transform.Find("RemainTime").gameObject.SetActive(false);

					for(int i=0; i<itemGrid.transform.childCount; i++)
					{
						Transform slot = itemGrid.transform.GetChild(i); 
						if(i < boat.RewardList.Count)
						{
							slot.gameObject.SetActive(true);
							slot.transform.Find("Item/Cap").gameObject.SetActive(true);
							slot.transform.Find("Item/IconBG").gameObject.SetActive(true);
							UpdateReward(i, slot, boat.RewardList[i]);
						}
						else
						{
							slot.gameObject.SetActive(false);
						}
					}
					// Called after slots are switched on or off so the grid closes the gaps.
					itemGrid.Reposition();

					// Locks clicks and slides the receive view in; FinishMoveForBeforeReward
					// unlocks and shows the reward button.
					if(isMove)
					{
						isLockKey = true;
						StartTweenMove(boatGO,true,true);
					}
				}
				else
				{
					// Reward not yet due: the timer panel is shown and the countdown coroutine
					// takes over until RewardAt.
					transform.Find("RemainTime").gameObject.SetActive(true);
					isLockKey = false;
					StartCoroutine(UpdateRemainingTime());
				}
			}
			//배송중
			else
			{
				// Boat still collecting boxes: the send view is shown with one slot per box.
				Transform boatGO = transform.Find("Exist/Boat-Send");
				boatGO.gameObject.SetActive(true);
				transform.Find("Exist/Boat-Receive").gameObject.SetActive(false);

				Transform dragon = boatGO.Find("Dragon");

				// Mirror of the receive placement: 3 boxes gives 600 - 2*87 = 426.
				if(isMove)
					dragon.localPosition = new Vector2(600 - (5-boat.BoxList.Count)*87, dragon.localPosition.y);

				UIGrid itemGrid = boatGO.Find("ItemGrid").GetComponent<UIGrid>();
				
				for(int i=0; i<itemGrid.transform.childCount; i++)
				{
					Transform slot = itemGrid.transform.GetChild(i); 
					if(i < boat.BoxList.Count)
					{
						slot.gameObject.SetActive(true);
						UpdateBox(i, slot, boat.BoxList[i]);
					}
					else
					{
						slot.gameObject.SetActive(false);
					}
				}
				itemGrid.Reposition();
				
				// Slides the send view in; FinishTweenMove unlocks when it ends.
				if(isMove)
				{
					isLockKey = true;
					StartTweenMove(boatGO, false, true);
				}
			}
		}
	}


	/// <summary>
	/// Uses the cached boat field. Only a SupplyDone boat slides the send view out, and
	/// FinishMoveForSend then redraws, which shows the receive view.
	/// </summary>
	public void MoveOutViewForSend(){
		if(boat.BoatState == global::QuavaRix.BoatState.SupplyDone)
		{
			Transform boatGO = transform.Find("Exist/Boat-Send");
			
			isLockKey = true;
			StartTweenMove(boatGO, false, false);		
		}

	}

	/// <summary>
	/// Reloads boat from boatDic before sliding the receive view out. FinishMoveForReward then
	/// redraws with isMove true, so the next state slides in.
	/// </summary>
	public void MoveOutViewForReward(){
		boat = boatDic[dragonBoatIndex];
		
		Transform boatGO = transform.Find("Exist/Boat-Receive");
		
		isLockKey = true;
		StartTweenMove(boatGO, true, false);		
	}

	/// <summary>
	/// Stores the reward on the slot's DragonBoatSlotItem so clicks can read it; a null reward
	/// hides the slot.
	/// </summary>
	void UpdateReward(int index, Transform slot, QuavaRix.RewardItem rewardData){
		
		if(rewardData == null) 
		{
			slot.gameObject.SetActive(false);
		}
		else
		{
			DragonBoatSlotItem item = slot.GetComponent<DragonBoatSlotItem>();

			item.rewardItemInfo = rewardData;
            slot.Find("Item/IconBG/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(rewardData.ItemRef);
            slot.Find("Item/IconBG/Count").GetComponent<UILabel>().text = rewardData.Count.ToNumberString();
		}
	}

	/// <summary>
	/// Stores the box on the slot item, then sets the slot's parts. A Closed box shows the cap,
	/// plus the helper mark if HelperId is set or the close mark if not. An opened box shows the
	/// helper profile if there is a helper, or otherwise the item icon and owned/needed count.
	/// </summary>
	void UpdateBox(int index, Transform slot, QuavaRix.BoatBox slotData){
		
		if(slotData == null) 
		{
			slot.gameObject.SetActive(false);
		}
		else
		{
			DragonBoatSlotItem item = slot.GetComponent<DragonBoatSlotItem>();
			
			item.itemInfo = slotData;
			
			if(slotData.BoxState == QuavaRix.BoatBoxState.Closed)
			{
				slot.Find("Item/IconBG").gameObject.SetActive(false);
				slot.Find("Item/Help").gameObject.SetActive(false);
				slot.Find("Item/Cap").gameObject.SetActive(true);
				slot.Find("Item/Close").gameObject.SetActive(slotData.HelperId == 0);
				slot.Find("Item/Helper").gameObject.SetActive(slotData.HelperId != 0);
			}
			else
			{
				slot.Find("Item/Helper").gameObject.SetActive(slotData.HelperId != 0);

				//도와준 상태면
				if(slotData.HelperId != 0)
				{
                    // A blank profile is shown first; the downloaded thumbnail replaces it only if
                    // it arrives as a non-null texture.
                    slot.Find("Item/Helper/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetMiscTexture("BlankProfile");
                    GameManager.Tools.DownloadProfileThumbnail(slotData.HelperId,
						GOAction<Texture2D>.New(gameObject)
						.OnLive((texture)=>{
							if(texture != null)
							{
                                slot.Find("Item/Helper/Icon").GetComponent<UITexture>().mainTexture = texture;
							}
						})
						);
                    slot.Find("Item/IconBG").gameObject.SetActive(false);
				}
				else
				{
                    slot.Find("Item/IconBG").gameObject.SetActive(true);

					//UI icon
                    slot.Find("Item/IconBG/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(slotData.ItemRef);
					
					slot.Find("Item/Cap").gameObject.SetActive(false);

					if(slotData.ItemCount > 0)
					{
                        slot.Find("Item/IconBG/Count").gameObject.SetActive(true);
					}
					else
						slot.Find("Item/IconBG/Count").gameObject.SetActive(false);

					// A box asking for 0 items shows the Free marker instead of a count, on slots
					// that have a Free child.
					Transform free = slot.Find("Item/IconBG/Free");
					if(free != null)
						slot.Find("Item/IconBG/Free").gameObject.SetActive(slotData.ItemCount == 0);

					if(slotData.ItemCount > 0)
					{
						//공장에서 찾아본다
						int currentCount = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(slotData.ItemRef);

						//안에서 못찾았으면
						if(currentCount <= 0)
						{
							currentCount = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.FindItemByRefID(slotData.ItemRef);
						}

						// For example, needing 4 with 2 owned gives "2/4" with the 2 colour-tagged
						// through NGUI markup, and hasEnoughStuffs is set to false for later use.
						bool isEnough = currentCount >= slotData.ItemCount;

						item.hasEnoughStuffs = isEnough;

						string countMark = string.Format("{0}/{1}", currentCount, slotData.ItemCount);

						if(!isEnough) countMark = string.Format("[FC321D]{0}[-]/{1}", currentCount, slotData.ItemCount);

						{
							UILabel count = slot.Find("Item/IconBG/Count").GetComponent<UILabel>();
							count.effectColor = new Color (0.3019608f, 0f, 0.019607844f, 1f);
							count.text = countMark;
						}
					}
				}

				// Opened boxes never show the close mark; the help marker shows only while the box
				// is NeedHelp.
				slot.Find("Item/Close").gameObject.SetActive(false);

				if(slotData.HelpState == QuavaRix.BoatBoxHelpState.NeedHelp)
					slot.Find("Item/Help").gameObject.SetActive(true);
				else
					slot.Find("Item/Help").gameObject.SetActive(false);

			}
		}
	}

	/// <summary>
	/// Hides any open tooltip first so only one is shown, then anchors the delivery-time message to
	/// the pressed cell.
	/// </summary>
	public void OnPressCell(GameObject cellObj){
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Message");

		string message = StringUtil.GetUIString("DragonBoat_DeliveryTime", boat.TradingTimeMinute.ToString());
		TooltipMessage tooltipMessageWidget = ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Message") as TooltipMessage;
		tooltipMessageWidget.UpdateViewByText(message, cellObj.transform, 2.0f);
	}

	/// <summary>
	/// Ignored while locked. Records the tab and selected cell on the widget, then acts by helper,
	/// town and box state. A helped box opens the helper's profile or, in the player's own town
	/// once opened, confirms the help. An unhelped box shows a tooltip, the action menu, the help
	/// menu or an info alert. Cells with a null itemInfo only hide the action menu.
	/// </summary>
	public void OnClickCell(GameObject cellObj){

		if(isLockKey)
			return;
		DragonBoatWidget dragonBoatWidget = ManagerBase<WidgetManager>.Instance.GetWidget<DragonBoatWidget>("DragonBoat Widget");

		if(dragonBoatWidget != null) {
			dragonBoatWidget.HideActionMenu();

			DragonBoatSlotItem item = cellObj.GetComponent<DragonBoatSlotItem>();
			
			dragonBoatWidget.curTabIndex = dragonBoatIndex;
			dragonBoatWidget.selectedCell = item;
			
			if(item.itemInfo != null)
			{
				if(item.itemInfo.HelperId != 0)
				{
					if(ManagerBase<DataManager>.Instance.IsInMyTown())
					{
						if(item.itemInfo.BoxState == QuavaRix.BoatBoxState.Closed)
						{
							//상대방 프로필 ON
							ManagerBase<UIManager>.Instance.ShowAvatarInfo(item.itemInfo.HelperId);
						}
						else
						{
							//도와주기 확인 패킷 
							BoxHelpConfirm(item.itemInfo.BoxNo);
						}
					}
					else
					{
						//상대 마을에서는 상대방 프로필만 볼 수 있음
						ManagerBase<UIManager>.Instance.ShowAvatarInfo(item.itemInfo.HelperId);
					}
				}
				else
				{
					//내 마을 : 받는 상자
					if(ManagerBase<DataManager>.Instance.IsInMyTown())
					{
						//닫혀있으면 툴팁
						if(item.itemInfo.BoxState == QuavaRix.BoatBoxState.Closed)
						{
							OnPressCell(cellObj);
						}
						else
						{
							dragonBoatWidget.ShowActionMenu();
						}
					}
					
					//상대 마을
					else
					{
						if(item.itemInfo.HelperId == 0)
						{
							if( item.itemInfo.HelpState == QuavaRix.BoatBoxHelpState.NeedHelp)
							{
								dragonBoatWidget.ShowHelpMenu();
							}
							//혼자 열지 못하는 상자
							else
							{
								if(item.itemInfo.HelpState != QuavaRix.BoatBoxHelpState.NeedHelp)
									ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "ShippingTooltip_TownOwnersBox");
							}
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// Moves in: the send view goes from -1250 to -164 and the receive view from 1100 to -10. Moves
	/// out: send from -164 to 1050 and receive from -10 to -1050. Each move lasts 4, except the
	/// first move-in when isInit is set.
	/// </summary>
	void StartTweenMove(Transform target, bool isReward, bool isMoveInView){
		
		//뷰안으로 들어올 때
		if(isMoveInView)
		{
			//준비
			if(!isReward)
			{
				target.localPosition = new Vector3(-1250, 0, 0);
				
				// Duration 0 makes the first display jump into place; isInit is cleared so later
				// moves animate.
				if(isInit)
				{
					tween = TweenPosition.Begin(target.gameObject, 0, target.localPosition);
					isInit = false;
				}
				else
				{
					tween = TweenPosition.Begin(target.gameObject, 4, target.localPosition);
				}
					
				
				tween.method = UITweener.Method.EaseOut;
				tween.style = UITweener.Style.Once;
				tween.to = new Vector2(-164, 0);
				// FinishTweenMove destroys this tween component when it ends, so handlers added
				// here do not stay on it for the next move.
				EventDelegate.Add(tween.onFinished, FinishTweenMove);		
				
				tween.PlayForward();
			}
			//보상
			else
			{
				target.localPosition = new Vector3(1100, 0, 0);

				if(isInit)
				{
					isInit = false;
					tween = TweenPosition.Begin(target.gameObject, 0, target.localPosition);
				}
				else
				{
					tween = TweenPosition.Begin(target.gameObject, 4, target.localPosition);
				}
				
				tween.method = UITweener.Method.EaseOut;
				tween.style = UITweener.Style.Once;
				tween.to = new Vector2(-10, 0);
				EventDelegate.Add(tween.onFinished, FinishMoveForBeforeReward);		
				
				tween.PlayForward();
			}
		}
		//뷰바깥으로 나갈 때
		else
		{
			//준비
			if(!isReward)
			{
				// The tooltip may point at a cell that is leaving the view, so it is hidden before
				// the move.
				ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Message");
				target.localPosition = new Vector3(-164, 0, 0);
				tween = TweenPosition.Begin(target.gameObject, 4, target.localPosition);
				tween.method = UITweener.Method.EaseOut;
				tween.style = UITweener.Style.Once;
				tween.to = new Vector2(1050, 0);
				EventDelegate.Add(tween.onFinished, FinishMoveForSend);		
				tween.PlayForward();
			}
			//보상
			else
			{
				target.localPosition = new Vector3(-10, 0, 0);
				tween = TweenPosition.Begin(target.gameObject, 4, target.localPosition);
				tween.method = UITweener.Method.EaseOut;
				tween.style = UITweener.Style.Once;
				tween.to = new Vector2(-1050, 0);
				EventDelegate.Add(tween.onFinished, FinishMoveForReward);		
				tween.PlayForward();
			}
		}
	}

	/// <summary>
	/// Unlocks and redraws without a tween; after MoveOutViewForSend this shows the receive view.
	/// </summary>
	public void FinishMoveForSend() {
		FinishTweenMove();
		UpdateDragonBoatInfo(false);
	}

	public void FinishMoveForBeforeReward() {
		FinishTweenMove();
		// The reward button is shown only in the player's own town.
		transform.Find("Button-Reward").gameObject.SetActive(ManagerBase<DataManager>.Instance.IsInMyTown());
	}

	/// <summary>
	/// Redraws with isMove true so the boat's next state slides in.
	/// </summary>
	public void FinishMoveForReward() {
		FinishTweenMove();
		Debug.Log("FinishMoveForReward");
		UpdateDragonBoatInfo(true);
	}

	/// <summary>
	/// Every move handler ends here, which clears isLockKey.
	/// </summary>
	public void FinishTweenMove() {
		Debug.Log("FinishMoveInView");
		isLockKey = false;
		if (tween != null) {
			Destroy(tween);
		}
	}

	/// <summary>
	/// Hides the reward button first; it stays hidden even if storage is full. Sums the reward
	/// counts (3 and 5 give 8) and checks that the barn storage can take that many before clearing
	/// the slots and asking the widget to deliver the reward.
	/// </summary>
	public void OnClickReward(){
		transform.Find("Button-Reward").gameObject.SetActive(false);
		int totalCount = 0;
		foreach(QuavaRix.RewardItem item in boat.RewardList)
		{
			totalCount += item.Count;
		}

		if(!ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.CanInsertToStorage(totalCount))
		{
			ManagerBase<UIManager>.Instance.StorageFullOnGUI(QuavaRix.Blueprint.StuffType.Barn);
		}
		else
		{
			ClearBoatBox();
			DragonBoatWidget wineWidget = ManagerBase<WidgetManager>.Instance.GetWidget<DragonBoatWidget>("DragonBoat Widget");
			if(wineWidget != null) {
				wineWidget.ReceiveBoatReward(dragonBoatIndex);
			}
		}
	}
	
	/// <summary>
	/// Hides the cap and icon of every receive slot while the slots themselves stay active.
	/// </summary>
	public void ClearBoatBox(){
		Transform itemGrid = transform.Find("Exist/Boat-Receive/ItemGrid");
		
		for(int i=0; i<itemGrid.childCount; i++)
		{
			Transform item = itemGrid.GetChild(i).Find("Item");
			item.Find("Cap").gameObject.SetActive(false);
			item.Find("IconBG").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Refreshes the cached boat from boatDic, and keeps the old value if the index is missing.
	/// </summary>
	public void UpdateBoatData(){
		if(boatDic.ContainsKey(dragonBoatIndex))
			this.boat = boatDic[dragonBoatIndex];
	}

	/// <summary>
	/// Ignored while locked. Shows the waiting state before the crystal check and ends it again if
	/// crystals are short, then opens the shop. Otherwise it locks and sends the skip with the same
	/// cost the label shows. On success it hides the timer, marks CoolTimeSkipped and calls the
	/// delivery pot's SetDragonCall.
	/// </summary>
	public void OnClickTimeSkip(){
		if(isLockKey)
			return;
		DragonBoatWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<DragonBoatWidget>("DragonBoat Widget");

		if(widget != null) {
			widget.WaitingStart();
			int crystal = DataHelper.CalcCrystalOnSkipProductionTime(boat.RewardAt);
			if(ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal < crystal)
			{
				widget.WaitingEnd();
				ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
			}
			else
			{
				isLockKey = true;
				NetworkHelper.SendBoatRewardCoolTimeSkip(dragonBoatIndex, crystal,
					GOAction.New(gameObject)
					.OnLive(()=>{
						widget.WaitingEnd();
						transform.Find("RemainTime").gameObject.SetActive(false);
						isLockKey = false;
						boat.CoolTimeSkipped = true;
						GameManager.Scene.GetGround().deliveryPot.SetDragonCall(dragonBoatIndex);
					}),
					GOAction.New().OnAlways(()=>{
						widget.WaitingEnd();
						isLockKey = false;
					}));
			}
		}
	}

	/// <summary>
	/// Sends the help confirmation for the box number, then redraws without a tween when the reply
	/// succeeds.
	/// </summary>
	public void BoxHelpConfirm(short boxNo){
		DragonBoatWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<DragonBoatWidget>("DragonBoat Widget");
		
		if(widget != null) {
			widget.WaitingStart();
			NetworkHelper.SendBoatHelpConfirm(dragonBoatIndex, boxNo,
				GOAction.New(gameObject)
				.OnLive(()=>{
					widget.WaitingEnd();
					UpdateDragonBoatInfo(false);
				}));
		}
	}
}
