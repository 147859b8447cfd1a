/*
 * Drives one icon slot in a quest list in one of three modes: a regular quest, the quest manager's
 * single time order, or the specialty (dweller order) entry. Each Update*View call sets the face,
 * lock material and background. It switches the Complete, Action, New, Expired, Time, FX and Phone
 * badges from the current state, and wires the icon's click to onToggleExpansion with this slot's
 * gameObject. In time order mode, Update checks the expiry every frame to show countdown badges
 * and refreshes the view once the order expires. The three click handlers map the current state to
 * an action: a dialog, an NPC focus or shortcut, closing the quest, a reward or supply view, or an
 * expiry message.
 */
using Core;
using QuavaRix;
using UnityEngine;

public class QuestSlot : MonoBehaviour
{

    /// <summary>
    /// Set by UpdateView; OnClickSlot reads it, so UpdateView must have run first.
    /// </summary>
    private QuestData questData;
	/// <summary>
	/// Set by UpdateTimeOrderView and never cleared here; it turns on the per-frame countdown in
	/// Update.
	/// </summary>
	private bool isTimeOrder;


    // method
    public void UpdateView(UIScrollView scrollView, QuestData data, EventDelegate onToggleExpansion)
    {
        this.questData = data;

		// Face, lock tint and background are set only when the opening NPC exists in the table.
		QuavaRix.Blueprint.Npc speaker = BlueprintStorage.Instance.Tables.Npc[data.OpenNpcID];
        if(speaker != null)
        {
            UITexture icon = this.transform.Find("Icon").GetComponent<UITexture>();
            icon.mainTexture = ResourceHelper.GetNpcIconTexture(speaker.Name);

            var isLock = questData.isLock;
            // Locked quests get the "off" face material; unlocked quests get the "on" one.
            if (isLock == true)
            {
                icon.material = UnityEngine.Resources.Load<Material>("Materials/DwellerFaceOff");
            }
            else
            {
                icon.material = UnityEngine.Resources.Load<Material>("Materials/DwellerFaceOn");
            }
            // A hidden icon is restored together with the background, and FX is turned off.
            if (icon.gameObject.activeSelf == false)
            {
                this.transform.Find("FX").gameObject.SetActive(false);
                this.transform.Find("Icon").gameObject.SetActive(true);
                this.transform.Find("BG").gameObject.SetActive(true);
            }

            this.transform.Find("Icon").gameObject.SetActive(true);
            this.transform.Find("BG").gameObject.SetActive(true);
            // Main and side quests use a different background sprite from other quest kinds.
            if(data is MainQuestData || data is SideQuestData)
                this.transform.Find("BG").GetComponent<UISprite>().spriteName = "ActionIcon_NBg1QuestBg0";
            else
                this.transform.Find("BG").GetComponent<UISprite>().spriteName = "ActionIcon_NBg1QuestBg";
        }

		// Badge priority: openable shows New, else closable shows Complete, else a pending action
		// shows Action; each branch turns on at most one of the three.
		if(questData.IsOpenable() == true)
		{
            this.transform.Find("Complete").gameObject.SetActive(false);
            this.transform.Find("Action").gameObject.SetActive(false);
            this.transform.Find("New").gameObject.SetActive(true);
		}
		else if(questData.IsClosable() == true)
		{
            this.transform.Find("Complete").gameObject.SetActive(true);
            this.transform.Find("Action").gameObject.SetActive(false);
            this.transform.Find("New").gameObject.SetActive(false);
		}
		else if(questData.isAction == true)
		{
            this.transform.Find("Complete").gameObject.SetActive(false);
            this.transform.Find("Action").gameObject.SetActive(true);
            this.transform.Find("New").gameObject.SetActive(false);
		}
		else
		{
            this.transform.Find("Complete").gameObject.SetActive(false);
            this.transform.Find("Action").gameObject.SetActive(false);
            this.transform.Find("New").gameObject.SetActive(false);
		}
        
        // Expired, Time and FX are time order badges and are switched off for a regular quest.
        this.transform.Find("Expired").gameObject.SetActive(false);
        this.transform.Find("Time").gameObject.SetActive(false);
        this.transform.Find("FX").gameObject.SetActive(false);
		
        // Replaces the delegate's first parameter so the click handler receives this slot's
        // gameObject; the delegate must already have at least one parameter.
        onToggleExpansion.parameters[0] = new EventDelegate.Parameter { obj = this, field = "gameObject" };
        EventDelegate.Set(this.transform.Find("Icon").GetComponent<UIEventTrigger>().onClick, onToggleExpansion);
        this.transform.Find("Icon").GetComponent<UIDragScrollView>().scrollView = scrollView;
		// The Phone badge follows IsPhone, which also routes clicks to the phone dialog in
		// OnClickSlot.
		this.transform.Find("Phone").gameObject.SetActive(questData.IsPhone());
    }

	public void UpdateTimeOrderView(UIScrollView scrollView, EventDelegate onToggleExpansion)
    {
        // Puts this slot into time order mode so that Update starts tracking the countdown.
        this.isTimeOrder = true;

        // Requires a current time order and matching TimeOrder and Npc table rows, since they are
        // used directly.
        TimeOrder timeOrder = ManagerBase<QuestManager>.Instance.TimeOrderData.TimeOrder;
        QuavaRix.Blueprint.TimeOrder item  = BlueprintStorage.Instance.Tables.TimeOrder[timeOrder.TimeOrderRef];
        QuavaRix.Blueprint.Npc speaker = BlueprintStorage.Instance.Tables.Npc[item.NpcID];

		if(speaker != null)
        {
            UITexture icon = this.transform.Find("Icon").GetComponent<UITexture>();
            icon.mainTexture = ResourceHelper.GetNpcIconTexture(speaker.Name);

            var isLock = ManagerBase<QuestManager>.Instance.TimeOrderData.isLock;
            if (isLock == true)
            {
                icon.material = UnityEngine.Resources.Load<Material>("Materials/DwellerFaceOff");
            }
            else
            {
                icon.material = UnityEngine.Resources.Load<Material>("Materials/DwellerFaceOn");
            }
            if (icon.gameObject.activeSelf == false)
            {
                this.transform.Find("FX").gameObject.SetActive(false);
                this.transform.Find("Icon").gameObject.SetActive(true);
                this.transform.Find("BG").gameObject.SetActive(true);
            }

            this.transform.Find("Icon").gameObject.SetActive(true);
            this.transform.Find("BG").gameObject.SetActive(true);
            this.transform.Find("BG").GetComponent<UISprite>().spriteName = "ActionIcon_NBg1QuestBg01";
        }

        // Complete shows while the order is accepted, unexpired and has no opened box, which is
        // the case where OnClickTimeOrder opens the reward popup.
        this.transform.Find("Complete").gameObject.SetActive(timeOrder.ExpireAt > ManagerBase<NetworkManager>.Instance.Now && timeOrder.TimeOrderState == TimeOrderState.Accepted && !timeOrder.BoxList.Exists(a => a.BoxState == TimeOrderBoxState.Opened));
        // Called before the Action check below reads TimeOrderData.isAction.
        ManagerBase<QuestManager>.Instance.CheckTimeOrderStuff(ManagerBase<QuestManager>.Instance.TimeOrderData);
        this.transform.Find("Action").gameObject.SetActive(timeOrder.ExpireAt > ManagerBase<NetworkManager>.Instance.Now && timeOrder.TimeOrderState == TimeOrderState.Accepted && ManagerBase<QuestManager>.Instance.TimeOrderData.isAction);
        this.transform.Find("New").gameObject.SetActive(timeOrder.TimeOrderState == TimeOrderState.Added);
        this.transform.Find("FX").gameObject.SetActive(false);
        // Both comparisons are strict, so when ExpireAt equals Now neither Expired nor Complete or
        // Action shows.
        this.transform.Find("Expired").gameObject.SetActive(timeOrder.ExpireAt < ManagerBase<NetworkManager>.Instance.Now);
        
        // Once the order has expired, the state badges are forced off so that only Expired shows.
        if(timeOrder.ExpireAt < ManagerBase<NetworkManager>.Instance.Now)
        {
            this.transform.Find("Complete").gameObject.SetActive(false);
            this.transform.Find("Action").gameObject.SetActive(false);
            this.transform.Find("New").gameObject.SetActive(false);
        }

        this.transform.Find("Time").gameObject.SetActive(false);
		
        // These null checks let Update call this with (null, null) to refresh the badges without
        // rewiring the click or the scroll view.
        if(onToggleExpansion != null)
        {
            onToggleExpansion.parameters[0] = new EventDelegate.Parameter { obj = this, field = "gameObject" };
            EventDelegate.Set(this.transform.Find("Icon").GetComponent<UIEventTrigger>().onClick, onToggleExpansion);
        }

        if(scrollView != null)
        {
            this.transform.Find("Icon").GetComponent<UIDragScrollView>().scrollView = scrollView;
        }

        this.transform.Find("Phone").gameObject.SetActive(false);
    }

	public void UpdateSpecialtyView(UIScrollView scrollView, EventDelegate onToggleExpansion)
    {
        // The specialty slot uses a fixed face and background, with no per-quest state.
        this.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetNpcIconTexture("DwellerOrder");
        this.transform.Find("BG").GetComponent<UISprite>().spriteName = "ActionIcon_NBg1QuestBg0";

        this.transform.Find("Complete").gameObject.SetActive(false);
        this.transform.Find("Action").gameObject.SetActive(false);
        this.transform.Find("New").gameObject.SetActive(false);
        this.transform.Find("FX").gameObject.SetActive(false);
        
        onToggleExpansion.parameters[0] = new EventDelegate.Parameter { obj = this, field = "gameObject" };
        
		EventDelegate.Set(this.transform.Find("Icon").GetComponent<UIEventTrigger>().onClick, onToggleExpansion);
        this.transform.Find("Icon").GetComponent<UIDragScrollView>().scrollView = scrollView;
        // Dot shows when either a new order reward or a new dweller order sign is pending.
        this.transform.Find("Dot").gameObject.SetActive(ManagerBase<UIManager>.Instance.IsNewOrderReward() || ManagerBase<UIManager>.Instance.IsNewDwellerOrderSign());
    }

	private void Update()
	{
		// Runs only for slots in time order mode, and only while the manager has time order data.
		if(isTimeOrder == true && ManagerBase<QuestManager>.Instance.TimeOrderData != null)
		{
            TimeOrder timeorder = ManagerBase<QuestManager>.Instance.TimeOrderData.TimeOrder;
            // Countdown badges apply only to accepted orders.
            if (timeorder.TimeOrderState != TimeOrderState.Accepted)
            {
                this.transform.Find("Time").gameObject.SetActive(false);
                return;
            }

            // Each badge shows in a window around its mark. An ExpireAt 10 minutes ahead lies
            // between Now+9 and Now+11 minutes and shows TimeOrder_Time10. The one-hour window
            // spans 54 to 66 minutes and the three-hour window 174 to 186 minutes; outside them
            // the badge is hidden.
            if (timeorder.ExpireAt > ManagerBase<NetworkManager>.Instance.Now.AddMinutes(9) &&
                timeorder.ExpireAt < ManagerBase<NetworkManager>.Instance.Now.AddMinutes(11))
            {
                this.transform.Find("Time").gameObject.SetActive(true);
                this.transform.Find("Time/Label").GetComponent<UILabel>().text = StringUtil.GetUIString("TimeOrder_Time10");
            }
            else if (timeorder.ExpireAt > ManagerBase<NetworkManager>.Instance.Now.AddHours(0.9) &&
                    timeorder.ExpireAt < ManagerBase<NetworkManager>.Instance.Now.AddHours(1.1))
            {
                this.transform.Find("Time").gameObject.SetActive(true);
                this.transform.Find("Time/Label").GetComponent<UILabel>().text = StringUtil.GetUIString("TimeOrder_Time1");
            }
            else if (timeorder.ExpireAt > ManagerBase<NetworkManager>.Instance.Now.AddHours(2.9) &&
                    timeorder.ExpireAt < ManagerBase<NetworkManager>.Instance.Now.AddHours(3.1))
            {
                this.transform.Find("Time").gameObject.SetActive(true);
                this.transform.Find("Time/Label").GetComponent<UILabel>().text = StringUtil.GetUIString("TimeOrder_Time3");
            }
            else
            {
                this.transform.Find("Time").gameObject.SetActive(false);
            }

			// timeorder expired
            if (timeorder.ExpireAt < ManagerBase<NetworkManager>.Instance.Now && this.transform.Find("Expired").gameObject.activeSelf == false)
            {
                UpdateTimeOrderView(null, null);
            }
		}
	}

    // callback
    public void OnClickSlot()
    {
		// Locked quests ignore clicks.
		if(this.questData.isLock == true)
            return;
		
        ManagerBase<UIManager>.Instance.DeselectObject();
        this.transform.Find("Action").gameObject.SetActive(false);

        if(questData.IsOpenable() == true)
        {
			// Phone quests put the player into the phone answer state and open the dialog with the
			// opening NPC's talk text for the quest.
			if(questData.IsPhone() == true)
			{
                PlayerHelper.GetPlayer().ChangeState(new CharacterStatePhoneAnswer(questData.refId));
                ManagerBase<UIManager>.Instance.ChangeState(new UIStateDialog(null, PlayerHelper.GetPlayer().identity, questData.OpenNpcID));
                DialogWidget dialogWidget = ManagerBase<WidgetManager>.Instance.GetWidget<DialogWidget>("Dialog Widget");
                dialogWidget.SetEmptyView();
                dialogWidget.SetQuestData(questData);
                dialogWidget.SetText(questData.GetTalkString(questData.GetTalkState(questData.OpenNpcID)));
			}
			else
			{
                // If the opening NPC is active in the scene, the camera looks at it and it becomes
                // selected. Otherwise, indoors shows the warp arrow and returns before
                // ChangeToBasicState, and outdoors runs the NPC shortcut.
                NPC npc = ManagerBase<NPCManager>.Instance.GetNPC(questData.OpenNpcID);
                if (npc != null && npc.gameObject.activeSelf == true)
                {
                    GameManager.Scene.CameraController.SetLookAtTarget(npc.transform);
                    ManagerBase<UIManager>.Instance.TryToUpdateSingleTargetSelection(npc.gameObject);
                }
                else
                {
                    if (ManagerBase<DataManager>.Instance.GetMyAvatar().Position.IsOutdoor() == false)
                    {
                        ShortCutHelper.ShowArrowAtWarp();
                        return;
                    }

                    ShortCutHelper.DoShortCut(QuavaRix.Blueprint.QuestShortCutType.NPC, questData.OpenNpcID);
                }

				ManagerBase<UIManager>.Instance.ChangeToBasicState();
            }
        }
        else if(questData.IsClosable() == true)
        {
            // Closable quests close on click; any other state shows the quest info.
            ManagerBase<QuestManager>.Instance.CloseQuest(questData);
        }
        else
        {
            ManagerBase<UIManager>.Instance.ShowQuestInfo(questData);
        }
    }

    public void OnClickTimeOrder()
    {
        // Same lock gate as regular quests, using the time order data's lock flag.
        if(ManagerBase<QuestManager>.Instance.TimeOrderData.isLock == true)
            return;
        
		TimeOrder timeorder = ManagerBase<QuestManager>.Instance.TimeOrderData.TimeOrder;
		QuavaRix.Blueprint.TimeOrder item  = BlueprintStorage.Instance.Tables.TimeOrder[timeorder.TimeOrderRef];
        // Expiry is checked before state. The message offers Okay, and a Yes result requests a new
        // order with a callback that logs the removal of the expired order's ref.
        if(timeorder.ExpireAt < ManagerBase<NetworkManager>.Instance.Now)
        {
            ManagerBase<UIManager>.Instance.ChangeToBasicState();

            MessageWidget messageWidget = ManagerBase<WidgetManager>.Instance.ShowWidget("Message Widget") as MessageWidget;
            messageWidget.SetCallback(a =>
                {
                    a.ShowBackscreen();
                    a.SetMessageViewOnUpdateView(StringUtil.GetUIString("TimeOrder_Expired_Message"), NGUIText.Alignment.Center);
                    a.SetButtonTypeOnUpdateView(MessageWidget.ButtonType.Okay);
                },
                b =>
                {
                    if(b == MessageWidget.Result.Yes)
                    {
						NetworkHelper.SendTimeOrderAdd(()=>
						{
							ManagerBase<EventLogManager>.Instance.OnTimeOrderRemoved(EventSources.TimeOrderAdd, timeorder.TimeOrderRef);
						} ) ;
                    }
                });
        }
        else if(timeorder.TimeOrderState == TimeOrderState.Added)
        {
            // A newly added order selects the order's NPC.
            ManagerBase<UIManager>.Instance.SelectTimeOrderNpc(item.NpcID);
        }
        else if(timeorder.TimeOrderState == TimeOrderState.Accepted)
        {
            // For an accepted order with no opened box, the reward popup opens with no quest data
            // and sends the close request when it closes; otherwise the supply widget opens.
            if(timeorder.BoxList.Exists(a => a.BoxState == TimeOrderBoxState.Opened) == false)
            {
                ManagerBase<UIManager>.Instance.ShowQuestReward(null, ()=>
                {
                    NetworkHelper.SendTimeOrderClose(timeorder.TimeOrderRef);
                });
            }
            else
            {
                ManagerBase<UIManager>.Instance.ChangeToGUIView("TimeOrder Supply Widget");
            }
        }
        else
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }

    public void OnClickSpecialtySlot()
    {
		// Opens the dweller order view directly, with no lock check.
		ManagerBase<UIManager>.Instance.ChangeToGUIView("Dweller Order Widget");
    }
}
