/*
 * Draws one cell of a resident's order grid as locked, empty with a supply placeholder, or holding
 * an item, and handles press, release and click on it. SetCellSlot stores the ID, lock state and
 * mode that the handlers read later. In reward mode the ID is a DwellerOrderReward entry whose
 * type picks the icon and tooltip; otherwise it is a stuff ID shown with a count of 1. A held
 * press opens the item tooltip after half a second, and a click on a filled cell asks the order
 * supply widget to remove that ID.
 */
using UnityEngine;
using System.Collections;
using QuavaRix;
using QuavaRix.Blueprint;

public class DwellerOrderCellSlot : MonoBehaviour 
{
    private bool isLock;
    private int orderdRefId;
    private bool waitForTooltip = false;
    private bool isRewardMode;

    public void SetCellSlot(int index, int orderdRefId, QuavaRix.Blueprint.Dweller dwellerRef, bool isRewardMode)
    {
        this.orderdRefId = orderdRefId;
        // A cell is locked once its index reaches the blueprint's order slot count. With a count
        // of 2, cells 0 and 1 are open and cells 2 and up are locked.
        isLock = dwellerRef.DwellerOrderSlotCount <= index;
        this.isRewardMode = isRewardMode;

        // Locked cells below index 3 show the LockA text, and cells 3 and 4 show the LockS text. A
        // locked cell at index 5 or above falls through and is drawn like an open one, though
        // presses and clicks still treat it as locked.
        if (isLock && index < 3)
        {
            transform.Find("On").gameObject.SetActive(false);
            transform.Find("Off").gameObject.SetActive(true);
            transform.Find("Off/Label").GetComponent<UILabel>().text = StringUtil.GetUIString("Dweller_OrderLockA");
            return;
        }
        if(isLock && index < 5)
        {
            transform.Find("On").gameObject.SetActive(false);
            transform.Find("Off").gameObject.SetActive(true);
            transform.Find("Off/Label").GetComponent<UILabel>().text = StringUtil.GetUIString("Dweller_OrderLockS");
            return;
        }
        // An ID of 0 means an empty cell, shown with the Supply placeholder instead of an item.
        if(orderdRefId == 0)
        {
            transform.Find("On").gameObject.SetActive(true);
            transform.Find("Off").gameObject.SetActive(false);
            transform.Find("On/Item").gameObject.SetActive(false);
            transform.Find("On/Supply").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("On").gameObject.SetActive(true);
            transform.Find("Off").gameObject.SetActive(false);
            transform.Find("On/Supply").gameObject.SetActive(false);
            transform.Find("On/Item").gameObject.SetActive(true);
            UITexture icon = transform.Find("On/Item/Icon").GetComponent<UITexture>();
            if(isRewardMode)
            {
                DwellerOrderReward reward = BlueprintStorage.Instance.Tables.DwellerOrderReward[orderdRefId];
                // The count label shows the reward quantity. A reward type not listed below leaves
                // the icon texture as it was.
                transform.Find("On/Item/Count").GetComponent<UILabel>().text = reward.Qty.ToString();
                if (reward.RewardItemType == DwellerOrderRewardType.Ticket)
                {
                    icon.mainTexture = ResourceHelper.GetTicketIconTextureById(reward.RewardItemId);
                }
                else if (reward.RewardItemType == DwellerOrderRewardType.Stuff)
                {
                    Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[reward.RewardItemId];
                    icon.mainTexture = ResourceHelper.GetItemIconTextureByName(stuff.Name);
                }
                else if (reward.RewardItemType == DwellerOrderRewardType.Artifact)
                {
                    Artifact artifact = BlueprintStorage.Instance.Tables.Artifact[reward.RewardItemId];
                    icon.mainTexture = ResourceHelper.GetFieldDecoIconTextureByName(artifact.BundleNumber, artifact.Exterior);
                }
                else if (reward.RewardItemType == DwellerOrderRewardType.Equipment)
                {
                    Equipment equipment = BlueprintStorage.Instance.Tables.Equipment[reward.RewardItemId];
                    icon.mainTexture = ResourceHelper.GetEquipmentIconTextureByName(equipment.BundleNumber, equipment.Name);
                }
                else if (reward.RewardItemType == DwellerOrderRewardType.Furniture)
                {
                    Furniture furniture = BlueprintStorage.Instance.Tables.Furniture[reward.RewardItemId];
                    icon.mainTexture = ResourceHelper.GetFurnitureIconTextureByName(furniture.BundleNumber, furniture.Name);
                }
            }
            else
            {
                // Outside reward mode the ID is used directly as a stuff ID, and one unit is
                // shown.
                icon.mainTexture = ResourceHelper.GetStuffIconTextureById(orderdRefId);
                transform.Find("On/Item/Count").GetComponent<UILabel>().text = "1";
            }
        }
    }

    public void OnPressSlot()
    {
        // Locked cells show the grade tooltip at once, without the half-second hold; empty cells
        // do nothing.
        if (isLock)
        {
            TooltipMessage widget = WidgetManager.Instance.ShowWidget("Tooltip Message") as TooltipMessage;
            widget.UpdateView("Dweller_Order_Tooltip_Grade", transform, 0);
            return;
        }
        if (orderdRefId == 0)
        {
            return;
        }
        StartCoroutine(WaitForTooltipOpen());
    }

    IEnumerator WaitForTooltipOpen()
    {
        waitForTooltip = true;

        float current = Time.realtimeSinceStartup;
        // Polls each frame for 0.5 s of real time; OnReleaseSlot clears the flag and ends the wait
        // without showing anything.
        while ((current + 0.5f) > Time.realtimeSinceStartup)
        {
            if (!waitForTooltip)
            {
                yield break;
            }
            yield return null;
        }

        if (orderdRefId != 0)
        {
            // The tooltip kind follows the reward type. Artifacts use the prop action tooltip as a
            // field deco, equipment uses the equipment tooltip, and furniture, stuff and tickets
            // use the storage item tooltip.
            if (isRewardMode)
            {
                DwellerOrderReward reward = BlueprintStorage.Instance.Tables.DwellerOrderReward[orderdRefId];
                if (reward.RewardItemType == DwellerOrderRewardType.Artifact)
                {
                    ((TooltipPropAction)WidgetManager.Instance.ShowWidget("Tooltip Prop Action")).UpdateView(reward.RewardItemId, transform, IdentifierType.FieldDeco, true, 0f);
                }
                else if (reward.RewardItemType == DwellerOrderRewardType.Furniture)
                {
                    ((TooltipStorageItem)WidgetManager.Instance.ShowWidget("Tooltip Storage Item")).UpdateView(reward.RewardItemId, transform, StorageType.Furniture, false);
                }
                else if (reward.RewardItemType == DwellerOrderRewardType.Stuff)
                {
                    ((TooltipStorageItem)WidgetManager.Instance.ShowWidget("Tooltip Storage Item")).UpdateView(reward.RewardItemId, transform, StorageType.Stuff, false);
                }
                else if (reward.RewardItemType == DwellerOrderRewardType.Ticket)
                {
                    ((TooltipStorageItem)WidgetManager.Instance.ShowWidget("Tooltip Storage Item")).UpdateView(reward.RewardItemId, transform, StorageType.Ticket, false);
                }
                else if (reward.RewardItemType == DwellerOrderRewardType.Equipment)
                {
                    ((TooltipEquipment)WidgetManager.Instance.ShowWidget("Tooltip Equipment")).UpdateView(reward.RewardItemId, transform, TooltipEquipment.ActionMode.None, false);
                }
            }
            else
            {
                ((TooltipStorageItem)WidgetManager.Instance.ShowWidget("Tooltip Storage Item")).UpdateView(orderdRefId, transform, StorageType.Stuff, false);
            }
            
        }
        waitForTooltip = false;
    }

    public void OnReleaseSlot()
    {
        // Hides these three tooltips and cancels a pending press by clearing the flag the
        // coroutine polls.
        WidgetManager.Instance.HideWidget("Tooltip Message");
        WidgetManager.Instance.HideWidget("Tooltip Prop Action");
        WidgetManager.Instance.HideWidget("Tooltip Equipment");
        waitForTooltip = false;
    }

    public void OnClickSlot()
    {
        // Clicks on locked or empty cells are ignored.
        if(isLock)
        {
            return;
        }
        if (orderdRefId == 0)
        {
            return;
        }
        // Removal only happens when the order supply widget exists. The same ID is passed whether
        // it is a reward ID or a stuff ID.
        DwellerOrderSupplyWidget widget = WidgetManager.Instance.GetWidget<DwellerOrderSupplyWidget>("Dweller Order Supply Widget");
        if(widget != null)
        {
            widget.RemoveDwellerOrder(orderdRefId);
        }
    }
}
