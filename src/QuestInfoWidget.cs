/*
 * Fills a quest-detail popup from a QuestData. OnUpdateView looks up the localized guide by the
 * quest's refId, lays out up to three action rows through SetAction, sizes the back frame to the
 * number of rows shown, and rebuilds the reward grid from the quest's reward fields. SetAction
 * builds each row's progress text, sets its icon through UpdateIcon, and dims rows after the
 * current action through DisableViewIcon. The click handlers close the popup through OnClickClose,
 * which does nothing unless IsExpanded is true, and act only in the player's own town: they close
 * the quest, drop an event quest after a Yes in a QuestionWidget, or run a shortcut for the
 * current action.
 */
using Core;
using QuavaRix.Blueprint;
using System.Collections.Generic;
using UnityEngine;

public class QuestInfoWidget : PopupBaseTooltip
{
    /// <summary>
    /// Prefab instantiated under rewards once for every reward entry shown.
    /// </summary>
    public GameObject questRewardSlot;
    /// <summary>
    /// Quest being shown; it must be assigned before OnUpdateView runs, because that method
    /// dereferences it directly.
    /// </summary>
    public QuestData data;

    public UILabel title;
    public Transform rewards;

    /// <summary>
    /// Back-frame heights for one, two and three visible action rows, which are 388, 450 and 504.
    /// </summary>
    int[] frameHeights = new int[] { 298 + 90, 360 + 90, 414 + 90 };

    protected override void Start()
    {
        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
    {
        Transform child = transform.Find("Child");
        int itemRef, count;
        string strAction;

        int series = 0;

        // If this lookup yields null, the action rows and the frame height are left as they were,
        // and only the rewards and buttons are refreshed.
        QuavaRix.Blueprint.L10N.QuestGuide guideBlueprint = BlueprintStorage.Instance.Tables.L10N.QuestGuide[data.refId];

        if (guideBlueprint != null)
        {
            title.text = guideBlueprint.Name;

            // Starts at the one-row height, and each further action that is present raises it.
            int height = frameHeights[0];

            Transform first = child.Find("Actions/Grid/1");
            // Action 1 is laid out without checking its action string, so at least one row shows
            // whenever a guide exists.
            data.GetActionData(1, out strAction, out itemRef, out count, out series);
            SetAction(first, 1, guideBlueprint.Desc, itemRef, count, strAction);

            data.GetActionData(2, out strAction, out itemRef, out count, out series);
            // An action counts as present only when its string is non-empty and is not the
            // Undefined enum name; action 3 is checked only when action 2 is present.
            if (string.IsNullOrEmpty(strAction) == false
                && strAction != MainQuestActionType.Undefined.ToString())
            {
                Transform second = child.Find("Actions/Grid/2");
                SetAction(second, 2, guideBlueprint.Desc2, itemRef, count, strAction);
                height = frameHeights[1];

                data.GetActionData(3, out strAction, out itemRef, out count, out series);
                if (string.IsNullOrEmpty(strAction) == false
                && strAction != MainQuestActionType.Undefined.ToString())
                {
                    Transform third = child.Find("Actions/Grid/3");
                    SetAction(third, 3, guideBlueprint.Desc3, itemRef, count, strAction);
                    height = frameHeights[2];
                }
                else
                {
                    // Two rows: the arrow after row 2 is hidden so it doesn't point at the hidden
                    // third row.
                    child.Find("Actions/Grid/2/Arrow").gameObject.SetActive(false);
                    child.Find("Actions/Grid/3").gameObject.SetActive(false);
                }
            }
            else
            {
                // One row: its arrow and both later rows are hidden.
                child.Find("Actions/Grid/1/Arrow").gameObject.SetActive(false);
                child.Find("Actions/Grid/2").gameObject.SetActive(false);
                child.Find("Actions/Grid/3").gameObject.SetActive(false);
            }

            child.Find("BackFrame/Frame").GetComponent<UISprite>().height = height;
        }

        // Clears the slots from any earlier update so that repeated refreshes don't stack rewards.
        NGUITools.DestroyChildren(rewards);
        // Currency rewards appear only when positive, and the order of these blocks is the order
        // in which the slots are added.
        if (data.Exp > 0)
        {
            GameObject rewardObj = NGUITools.AddChild(rewards.gameObject, questRewardSlot);
            rewardObj.name = "Exp";
            // Currency slots hide the grade sprite, while item slots made by setReward set it
            // instead.
            rewardObj.transform.Find("Grade").gameObject.SetActive(false);
            rewardObj.transform.Find("Value").GetComponent<UILabel>().text = data.Exp.ToNumberString();
            rewardObj.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Exp");
        }
        if (data.Heart > 0)
        {
            GameObject rewardObj = NGUITools.AddChild(rewards.gameObject, questRewardSlot);
            rewardObj.name = "Heart";
            rewardObj.transform.Find("Grade").gameObject.SetActive(false);
            rewardObj.transform.Find("Value").GetComponent<UILabel>().text = data.Heart.ToNumberString();
            rewardObj.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Heart");
        }
        if (data.Coin > 0)
        {
            GameObject rewardObj = NGUITools.AddChild(rewards.gameObject, questRewardSlot);
            rewardObj.name = "Coin";
            rewardObj.transform.Find("Grade").gameObject.SetActive(false);
            rewardObj.transform.Find("Value").GetComponent<UILabel>().text = data.Coin.ToNumberString();
            rewardObj.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Coin");
        }
        if (data.Crystal > 0)
        {
            GameObject rewardObj = NGUITools.AddChild(rewards.gameObject, questRewardSlot);
            rewardObj.name = "Crystal";
            rewardObj.transform.Find("Grade").gameObject.SetActive(false);
            rewardObj.transform.Find("Value").GetComponent<UILabel>().text = data.Crystal.ToNumberString();
            rewardObj.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Crystal");
        }
        // Each item reward list may be null; each entry adds one slot, and the icon lookup is
        // passed as a lambda that captures that entry's ItemRef.
        if (data.ArtifactReward != null)
        {
            foreach (var reward in data.ArtifactReward)
            {
                setReward("FieldDeco", reward.Count, () =>
                {
                    return ResourceHelper.GetFieldDecoIconTextureById(reward.ItemRef);
                });
            }
        }
        if (data.TicketReward != null)
        {
            foreach (var reward in data.TicketReward)
            {
                setReward("Stuff", reward.Count, () =>
                {
                    return ResourceHelper.GetTicketIconTextureById(reward.ItemRef);
                });
            }
        }
        if (data.FurnitureReward != null)
        {
            foreach (var reward in data.FurnitureReward)
            {
                setReward("Furniture", reward.Count, () =>
                {
                    return ResourceHelper.GetFurnitureIconTextureById(reward.ItemRef);
                });
            }
        }
        if (data.StuffReward != null)
        {
            foreach (var reward in data.StuffReward)
            {
                setReward("Stuff", reward.Count, () =>
                {
                    return ResourceHelper.GetStuffIconTextureById(reward.ItemRef);
                });
            }
        }
        if (data.EquipmentReward != null)
        {
            foreach (var reward in data.EquipmentReward)
            {
                // Equipment rewards also pass the grade, which is read from the equipment table by
                // the item's ref id.
                setReward("Equip", reward.Count, () =>
                {
                    return ResourceHelper.GetEquipmentIconTextureById(reward.ItemRef);
                }, BlueprintStorage.Instance.Tables.Equipment[reward.ItemRef].Grade);
            }
        }
        if (data.Fame > 0)
        {
            GameObject rewardObj = NGUITools.AddChild(rewards.gameObject, questRewardSlot);
            rewardObj.name = "Fame";
            rewardObj.transform.Find("Grade").gameObject.SetActive(false);
            rewardObj.transform.Find("Value").GetComponent<UILabel>().text = data.Fame.ToNumberString();
            rewardObj.transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Fame");
        }

        // Runs once after all slots are added so the grid lays them all out together.
        rewards.GetComponent<UIGrid>().Reposition();

        // Complete shows when the quest is closable; Drop shows only for event quests that are not
        // yet closable.
        child.Find("Complete").gameObject.SetActive(data.IsClosable());
        child.Find("Reward/Drop").gameObject.SetActive(data is EventQuestData && !data.IsClosable());

        // Both flags are read before being cleared, so QuestManager is notified only on a refresh
        // that finds one of them set.
        bool needUpdateQuest = data.isAction || data.isNew;
        data.isAction = false;
        data.isNew = false;

        if (needUpdateQuest)
        {
            ManagerBase<QuestManager>.Instance.UpdateQuestNotification(data);
        }
    }

    /// <summary>
    /// Builds one action row, and countText comes from the first branch that matches. Item-supply
    /// actions show held/required, reading stuff storage first and seed storage only when the stuff
    /// count is 0. The possess actions show a live count over the target, NpcTalk shows a UI
    /// string, and the point-possess actions show only the target. Any case left null falls back to
    /// success/required.
    /// </summary>
    private void SetAction(Transform view, int actionId, string desc, int param, int count, string strAction)
    {
        string countText = null;

        if (data.IsItemSupply(actionId))
        {
            // For a dynamic item supply in an event quest, desc is a format string filled with the
            // item's extended name and the required count.
            if (data is EventQuestData && (data as EventQuestData).IsDynamicItemSupply(actionId))
            {
                QuavaRix.Blueprint.Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[param];
                desc = string.Format(desc, stuff.L10N().ExtName, count);
            }

            int items = 0;
            items = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(param);
            if(0 == items)
            {
                items = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.FindItemByRefID(param);
            }

            countText = string.Format("{0}/{1}", items, count);
        }
        else if (strAction.Equals(MainQuestActionType.NpcTalk.ToString()))
        {
            countText = StringUtil.GetUIString("Quest_" + strAction);
        }
        else if (strAction.Equals(MainQuestActionType.FieldPointPossess.ToString()))
        {
            countText = string.Format("{0}", count);
        }
        else if (strAction.Equals(MainQuestActionType.FarmPossess.ToString()))
        {
            int farms = ManagerBase<DataManager>.Instance.GetFarmCount();
            countText = string.Format("{0}/{1}", farms, count);
        }
        else if(strAction.Equals(MainQuestActionType.RanchCompletePossess.ToString()))
        {
            int ranches = ManagerBase<DataManager>.Instance.GetRanchCount(param, QuavaRix.RanchState.Normal);
            countText = string.Format("{0}/{1}", ranches, count);
        }
        else if (strAction.Equals(MainQuestActionType.LivestockPossess.ToString()))
        {
            int stocks = ManagerBase<DataManager>.Instance.GetLiveStockCount(param);
            countText = string.Format("{0}/{1}", stocks, count);
        }
        else if(strAction.Equals(MainQuestActionType.FriendPossess.ToString()))
        {
            int friends = ManagerBase<DataManager>.Instance.GetMyAvatar().GameFriendCount;
            countText = string.Format("{0}/{1}", friends, count);
        }
        else if (strAction.Equals(MainQuestActionType.FactoryCompletePossess.ToString()))
        {
            int factories = ManagerBase<DataManager>.Instance.GetFactoryCount(param, QuavaRix.FactoryState.Normal);
            countText = string.Format("{0}/{1}", factories, count);
        }
        else if (strAction.Equals(MainQuestActionType.InteriorPointPossess.ToString()))
        {
            countText = string.Format("{0}", count);
        }

        if (string.IsNullOrEmpty(countText))
        {
            // Actions before the current one count as fully done. For example, with count 5 and
            // currentActionId 2, action 1 shows 5/5 and action 2 shows GetActionSuccessCount(2)/5.
            int success = actionId < data.currentActionId ? count : data.GetActionSuccessCount(actionId);
            countText = string.Format("{0}/{1}", success, count);
        }

        UpdateIcon(view.Find("Icon"), strAction, param);
        view.Find("Count").GetComponent<UILabel>().text = countText;
        // ShortCut shows only on the current row and Check only on rows before it; rows after it
        // are dimmed below.
        view.Find("ShortCut").gameObject.SetActive(data.currentActionId == actionId);
        view.Find("Check").gameObject.SetActive(data.currentActionId > actionId);
        view.Find("Text").GetComponent<UILabel>().text = desc;

        DisableViewIcon(view, data.currentActionId < actionId);
    }

    /// <summary>
    /// Sets the row's icon, text and count labels to half alpha when disabled and to full alpha
    /// otherwise.
    /// </summary>
    private void DisableViewIcon(Transform actionView, bool isDisable)
    {
        UITexture icon = actionView.Find("Icon").GetComponent<UITexture>();
        UILabel text = actionView.Find("Text").GetComponent<UILabel>();
        UILabel count = actionView.Find("Count").GetComponent<UILabel>();

        icon.alpha = isDisable == false ? 1f : 0.5f;
        text.alpha = isDisable == false ? 1f : 0.5f;
        count.alpha = isDisable == false ? 1f : 0.5f;
    }

    /// <summary>
    /// Adds one item reward slot. The prefab's icon is kept if the lookup returns null, and the
    /// grade sprite is set from grade, which defaults to Undefined for rewards that are not
    /// equipment.
    /// </summary>
    private void setReward(string name, short count, Func<Texture> getTexture, EquipmentGrade grade = EquipmentGrade.Undefined)
    {
        GameObject rewardObj = NGUITools.AddChild(rewards.gameObject, questRewardSlot);
        rewardObj.name = name;
        rewardObj.transform.Find("Value").GetComponent<UILabel>().text = count.ToNumberString();
        var texture = getTexture();
        if (texture != null)
            rewardObj.transform.Find("Icon").GetComponent<UITexture>().mainTexture = texture;
        GUIUtil.SetEquipmentGrade(rewardObj.transform.Find("Grade").GetComponent<UISprite>(), grade);
    }

    /// <summary>
    /// Chooses an icon from the QuestShortCut row keyed by the action string, and IconType decides
    /// which blueprint table refId indexes. When no row is found it returns and leaves the icon
    /// untouched; when a row gives no texture it hides the icon.
    /// </summary>
    private void UpdateIcon(Transform icon, string strAction, int refId)
    {
        QuestShortCut sc = BlueprintStorage.Instance.Tables.QuestShortCut[strAction];

        Texture texture = null;

        if (sc == null)
        {
            return;
        }

        switch (sc.IconType)
        {
            case GuideIconType.Unknown:
                texture = ResourceHelper.GetQuestInfoTexture(sc.IconName);
                break;
            case GuideIconType.Npc:
                QuavaRix.Blueprint.Npc npc = BlueprintStorage.Instance.Tables.Npc[refId];
                texture = ResourceHelper.GetNpcIconTexture(npc.Name);
                break;
            case GuideIconType.Stuff:
                QuavaRix.Blueprint.Stuff ss = BlueprintStorage.Instance.Tables.Stuff[refId];
                texture = ResourceHelper.GetItemIconTextureByName(ss.Name);
                break;
            case GuideIconType.Factory:
                QuavaRix.Blueprint.Factory factory = BlueprintStorage.Instance.Tables.Factory[refId];
                texture = ResourceHelper.GetFactoryIconTextureByName(factory.BundleNumber, factory.Name);
                break;
            case GuideIconType.Facility:
                QuavaRix.Blueprint.Facility facility = BlueprintStorage.Instance.Tables.Facility[refId];
                texture = ResourceHelper.GetFieldDecoIconTextureByName(facility.BundleNumber, facility.Exterior);
                break;
            case GuideIconType.Farm:
                // Takes the first record the Farm table enumerates, independent of refId; this
                // break leaves the foreach, and the next one leaves the switch.
                foreach (KeyValuePair<int, Farm> fa in BlueprintStorage.Instance.Tables.Farm.Records)
                {
                    Farm farm = fa.Value;
                    texture = ResourceHelper.GetPropIconTextureByName(farm.BundleNumber, farm.Exterior);
                    break;
                }
                break;
            case GuideIconType.Ranch:
                Ranch ranch = BlueprintStorage.Instance.Tables.Ranch[refId];
                texture = ResourceHelper.GetPropIconTextureByName(ranch.BundleNumber, ranch.Exterior);
                break;
            case GuideIconType.Livestock:
                Livestock livestock = BlueprintStorage.Instance.Tables.Livestock[refId];
                texture = ResourceHelper.GetItemIconTextureByName(livestock.Name);
                break;
        }

        if (texture != null)
        {
            icon.gameObject.SetActive(true);
            UITexture icontexture = icon.GetComponent<UITexture>();
            icontexture.mainTexture = texture;
            icontexture.enabled = true;
        }
        else
        {
            icon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The popup is closed before the town check, so it closes either way. The quest is closed only
    /// in the player's own town; elsewhere a prohibition alert is shown instead.
    /// </summary>
    public void OnClickDone()
    {
        if (!IsExpanded()) return;

        OnClickClose();

        if (!ManagerBase<DataManager>.Instance.IsInMyTown())
        {
            ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_AvailableInMyTown");
            return;
        }

        ManagerBase<QuestManager>.Instance.CloseQuest(data);
    }

    /// <summary>
    /// Unlike OnClickDone, the popup stays open outside the town. The confirmation callback is
    /// bound to this gameObject through OnLive, and only a Yes closes the popup and removes the
    /// event quest.
    /// </summary>
    public void OnClickDrop()
    {
        if (!IsExpanded()) return;

        if (!ManagerBase<DataManager>.Instance.IsInMyTown())
        {
            ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_AvailableInMyTown");
            return;
        }

        QuestionWidget widget = ManagerBase<WidgetManager>.Instance.ShowWidget("Question Widget") as QuestionWidget;
        widget.questionText = StringUtil.GetUIString("Question_DropQuest");
        widget.resultCallback = GOAction<QuestionResult>.New(gameObject).OnLive((QuestionResult result) =>
        {
            if (result == QuestionResult.Yes)
            {
                OnClickClose();
                ManagerBase<QuestManager>.Instance.EventQuestRemove(data.refId);
            }
        });
    }

    /// <summary>
    /// Does nothing once the popup is no longer expanded; otherwise it returns the UI to its normal
    /// state.
    /// </summary>
    public void OnClickClose()
    {
        if (!IsExpanded()) return;
        ManagerBase<UIManager>.Instance.ChangeState(new UIStateNormal());
    }

    private void OnNavigateBack()
    {
        OnClickClose();
    }

    /// <summary>
    /// The clicked row's name must parse as an integer action id, since int.Parse throws otherwise.
    /// The popup closes before the town check.
    /// </summary>
    public void OnClickShortCut(GameObject action)
    {
        OnClickClose();

        if (ManagerBase<DataManager>.Instance.IsInMyTown())
        {
            int actionId = int.Parse(action.name);

            // This path checks the clicked id but reads the data of the current action. With
            // enough items it goes to the NPC for series, and shows the warp arrow indoors if that
            // fails; with too few it goes to the item. It returns in every case.
            if (data is EventQuestData && (data as EventQuestData).IsDynamicItemSupply(actionId))
            {
                int itemRef, count;
                int series = 0;

                string strAction;
                data.GetActionData(data.currentActionId, out strAction, out itemRef, out count, out series);

                if (data.IsItemSupply(actionId))
                {
                    int items = 0;
                    items = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(itemRef);
                    if (0 == items)
                    {
                        items = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.FindItemByRefID(itemRef);
                    }

                    if (items >= count)
                    {
                        if (ShortCutHelper.DoShortCut(QuestShortCutType.NPC, series) == false)
                        {
                            if (!ManagerBase<DataManager>.Instance.IsOutdoor())
                                ShortCutHelper.ShowArrowAtWarp();
                        }
                    }
                    else
                    {
                        ShortCutHelper.DoShortCut(QuestShortCutType.Stuff, itemRef);
                    }
                }

                return;
            }

            int refId, count2;
            int series2 = 0;
            string strAction2;
            data.GetActionData(data.currentActionId, out strAction2, out refId, out count2, out series2);

            // When the quest isn't openable, the current action is an item supply and enough items
            // are held, it heads to the NPC; otherwise it falls through to the shortcut row.
            if (!data.IsOpenable() && data.IsItemSupply(data.currentActionId))
            {
                int items = 0;
                items = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(refId);
                if (0 == items)
                {
                    items = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.FindItemByRefID(refId);
                }

                if (items >= count2)
                {
                    if (ShortCutHelper.DoShortCut(QuestShortCutType.NPC, series2) == false)
                    {
                        if (!ManagerBase<DataManager>.Instance.IsOutdoor())
                            ShortCutHelper.ShowArrowAtWarp();
                    }
                    return;
                }
            }

            QuestShortCut sc = BlueprintStorage.Instance.Tables.QuestShortCut[strAction2];
            if (sc == null)
            {
                return;
            }
            // Tries ShortCut1, then ShortCut2, then ShortCut3 with refId and stops at the first
            // that succeeds. If all fail, it shows the warp arrow indoors, or the row's alert
            // message outdoors.
            if (!ShortCutHelper.DoShortCut(sc.ShortCut1, refId) &&
                 !ShortCutHelper.DoShortCut(sc.ShortCut2, refId) &&
                 !ShortCutHelper.DoShortCut(sc.ShortCut3, refId))
            {
                if (!ManagerBase<DataManager>.Instance.IsOutdoor())
                {
                    ShortCutHelper.ShowArrowAtWarp();
                }
                else if (!string.IsNullOrEmpty(sc.AlertMessage))
                {
                    ManagerBase<WidgetManager>.Instance.Alert(GUIUtil.UIWorldToUIScreenPoint(transform.position),AlertMessageType.Info, sc.AlertMessage);
                }
            }
        }
    }
}

public class QuestionResultCallback : GOAction<QuestionResult>
{
}
