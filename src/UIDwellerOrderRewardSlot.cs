/*
 * Renders one dweller order reward cell and opens a tooltip for it when pressed. Both the view and
 * the press handler look up the DwellerOrderReward record by the cell's RewarRefId. They then
 * branch on RewardItemType to choose the icon source or the tooltip. Ticket, Stuff, Artifact,
 * Equipment and Furniture are handled. For any other type the icon is left as it was and no
 * tooltip opens.
 */
using UnityEngine;
using QuavaRix.Blueprint;

public class DwellerOrderRewardSlot : UIReuseScrollViewCell
{
    public UITexture iconTexture;
    private DwellerOrderRewardData itemData;
    private int haveCount=0;
    
    public override void UpdateData(IReuseCellData cellData)
    {
        itemData = cellData as DwellerOrderRewardData;
        UpdateRewardView();
    }

    void UpdateRewardView()
    {
        // The reward record must exist for RewarRefId. The label shows the record's Qty, not the
        // player's stock.
        DwellerOrderReward Reward = BlueprintStorage.Instance.Tables.DwellerOrderReward[itemData.RewarRefId];
        transform.Find("Child/Storage").GetComponent<UILabel>().text = Reward.Qty.ToString();
        // The grade sprite is hidden first so a reused cell that last showed equipment does not
        // carry its grade over. Only the Equipment branch sets it again.
        transform.Find("Child/Grade").gameObject.SetActive(false);
        if(Reward.RewardItemType == DwellerOrderRewardType.Ticket)
        {
            // Ticket icons are fetched directly by ID. Every other type first looks up its own
            // table by RewardItemId and builds the icon from that row.
            iconTexture.GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureById(Reward.RewardItemId);
        }
        else if(Reward.RewardItemType == DwellerOrderRewardType.Stuff)
        {
            var stuffRef = BlueprintStorage.Instance.Tables.Stuff[Reward.RewardItemId];
            iconTexture.GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(stuffRef.Name);
        }
        else if(Reward.RewardItemType == DwellerOrderRewardType.Artifact)
        {
            var artifactRef = BlueprintStorage.Instance.Tables.Artifact[Reward.RewardItemId];
            // Artifact icons come from the field decoration icons, matching the FieldDeco
            // identifier that the press tooltip uses.
            iconTexture.GetComponent<UITexture>().mainTexture = ResourceHelper.GetFieldDecoIconTextureByName(artifactRef.BundleNumber,artifactRef.Exterior);
        }
        else if(Reward.RewardItemType == DwellerOrderRewardType.Equipment)
        {
            var equipRef = BlueprintStorage.Instance.Tables.Equipment[Reward.RewardItemId];
            iconTexture.GetComponent<UITexture>().mainTexture = ResourceHelper.GetEquipmentIconTextureByName(equipRef.BundleNumber,equipRef.Name);;                 
            GUIUtil.SetEquipmentGrade(transform.Find("Child/Grade").GetComponent<UISprite>(), equipRef.Grade);
        }
        else if(Reward.RewardItemType == DwellerOrderRewardType.Furniture)
        {
            var furniRef = BlueprintStorage.Instance.Tables.Furniture[Reward.RewardItemId];
            iconTexture.GetComponent<UITexture>().mainTexture = ResourceHelper.GetFurnitureIconTextureByName(furniRef.BundleNumber,furniRef.Name);
        }
    }
    public void OnPressSlot()
    {
        // All three tooltip kinds are hidden first, so only the one chosen below is open after a
        // press.
        ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Prop Action");
        ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");
        ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Equipment");

        // The record is read again by ID on every press rather than kept from UpdateRewardView.
        DwellerOrderReward Reward = BlueprintStorage.Instance.Tables.DwellerOrderReward[itemData.RewarRefId];

        if(Reward.RewardItemType == DwellerOrderRewardType.Artifact)
        {
            (ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Prop Action") as TooltipPropAction).UpdateView(Reward.RewardItemId,transform,IdentifierType.FieldDeco,true);
        }
        else if(Reward.RewardItemType == DwellerOrderRewardType.Furniture)
        {
            (ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem)
                .UpdateView(Reward.RewardItemId,transform,StorageType.Furniture);        
        }
        else if(Reward.RewardItemType == DwellerOrderRewardType.Stuff)
        {
            (ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem)
                .UpdateView(Reward.RewardItemId,transform,StorageType.Stuff,false);
        }
        else if(Reward.RewardItemType == DwellerOrderRewardType.Ticket)
        {
            (ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem)
                .UpdateView(Reward.RewardItemId,transform,StorageType.Ticket);
        }
        else if(Reward.RewardItemType == DwellerOrderRewardType.Equipment)
        {
            (ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Equipment") as TooltipEquipment).UpdateView(Reward.RewardItemId,transform,TooltipEquipment.ActionMode.None,false);
        }        
    }
    public void OnReleaseSlot()
    {
    }   
}

/// <summary>
/// Cell data for one reward grid entry. Index is the entry's position within its sorted reward
/// group.
/// </summary>
public class DwellerOrderRewardData : IReuseCellData
{    
    public int Index { get; set; }
    /// <summary>
    /// RewarRefId is the key into the DwellerOrderReward table that the slot reads on each redraw
    /// and press.
    /// </summary>
    public int RewarRefId { get; set; }

    public DwellerOrderRewardData(int index, Stuff itemRef,int rewarRef)
    {
        Index = index;
        RewarRefId = rewarRef;
    }
}
