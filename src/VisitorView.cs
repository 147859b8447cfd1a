/*
 * Lists the avatars from AvatarManager in a reusable grid and handles clicks on them. Start builds
 * the list at once; OnEnable only raises updateVisitorNow, and Update rebuilds on the next frame.
 * A click on another player's cell clears its new flag. The camera then focuses on that player's
 * active character if the player is an online friend; otherwise, in the player's own town, a
 * tooltip opens at the slot. The tooltip's trade action opens the trade widget with the selected
 * visitor and the first free road shop slot.
 */
using UnityEngine; 


using Thrift.Collections;
using Thrift.Protocol;
using System.ComponentModel.Design.Serialization;

using QuavaRix;

using QuavaRix.Blueprint;



public class VisitorView : MonoBehaviour 
{
	public GameObject tooltipVisitor;

    public bool updateVisitorNow;

	public void Start()
	{
		tooltipVisitor.SetActive (false);

        UpdateViews();
	}


	public void OnEnable()
	{   
        // OnEnable runs before Start, so on first enable Start does the rebuild and clears this
        // flag; later enables rebuild from Update.
        this.updateVisitorNow = true;
	}
    
    void UpdateViews()
	{
        this.UpdateVisitor();
        
        this.updateVisitorNow = false;
    }

	void Update()
	{
        if(this.updateVisitorNow)
        {
            UpdateViews();
        }
	}

	#region Visitor

    public void UpdateVisitor()
    {
        var visitorRoot = this.transform.Find("Visitors/Visitor");
        UIReuseGrid grid = visitorRoot.Find("ScrollView/Grid").GetComponent<UIReuseGrid>();
        
        // The grid is cleared and refilled in full on every rebuild.
        grid.ClearItem(false);
        
        int index = 0;

		foreach(var pair in ManagerBase<AvatarManager>.Instance.GetAvatarList())
        {
			var avatarData = pair.Value;
			// Pre-increment makes indexes 1-based: the first avatar gets 1.
			grid.AddItem(new VisitorCellData(++index, avatarData)
            {
                OnClickInfo = new EventDelegate(this,"OnClickVisitor")
            }, false);
        }
        
        var sv = grid.transform.parent.GetComponent<UIReuseScrollView>();
        sv.DisableSpring();
        
        grid.UpdateAll();

        this.transform.Find("Visitors/Notice").gameObject.SetActive(false);
	}

	/// <summary>
	/// Kept after a click so the tooltip's trade action knows which visitor to trade with.
	/// </summary>
	AvatarData selectedVisitor;
    public void OnClickVisitor(GameObject slot)
	{
        // 낚시하는중
        if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.PondFishing)
        {
            return;
        }

        var visitorSlot = slot.GetComponent<VisitorSlot>();

        if(visitorSlot.cellData.Data == null)
            return;

        selectedVisitor = visitorSlot.cellData.Data;
        
        if(this.selectedVisitor.ID == ManagerBase<DataManager>.Instance.GetMyAvatarID())
        {
            return;
        }

        visitorSlot.SetIsNew(false);

        var lookedAt = false;

        var friends = ManagerBase<AvatarManager>.Instance.GetOnlineFriends();

        if(friends != null)
        {
            var avatarData = friends.Find(a => a.ID == selectedVisitor.ID);

            if(avatarData != null && avatarData.Character != null && avatarData.Character.isActiveAndEnabled)
            {
                GameManager.Scene.CameraController.SetLookAtTarget(avatarData.Character.transform);
                ManagerBase<UIManager>.Instance.SelectTarget(avatarData.Character.gameObject);
                lookedAt = true;
            }
        }

        // The tooltip appears only when the camera could not focus on the visitor and the player
        // is in their own town.
        if(!lookedAt && ManagerBase<DataManager>.Instance.IsInMyTown())
        {
            tooltipVisitor.gameObject.SetActive(true);
            tooltipVisitor.transform.position = visitorSlot.transform.position;
        }
    }
	
    public void HideTooltip()
	{
		tooltipVisitor.gameObject.SetActive (false);
	}

    public void OnClickTrade()
    {
        HideTooltip();
        
        short slotNo = -1;
        var roadShop = ManagerBase<DataManager>.Instance.GetTown().RoadShop;
        // Slots are numbered 1 to Capacity, and the first unused number wins. Example: capacity 4
        // with items in slots 1 and 2 gives slot 3; with all four filled, slotNo stays -1 and the
        // alert is raised.
        for (int i = 1; i <= roadShop.Capacity; i++)
        {
            var itemExists = roadShop.RoadShopItemList.Exists(obj => obj.SlotNo == i);
            if(itemExists == false)
            {
                slotNo = (short)i;
                break;
            }
        }
        
        if(slotNo == -1)
        {
            ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Visitor_NoRoadshopSlot");
        }
        else
        {
            // The callback receives the created widget and hands it the visitor and slot chosen
            // here.
            JobHelper.Push(() =>
            {
                ManagerBase<UIManager>.Instance.ChangeState(new UIStateGUIView("Trade Widget", GUIViewOption.Default, obj =>
                {
                    var tradeWidget = obj as TradeWidget;
                    tradeWidget.visitorInfo = this.selectedVisitor;
                    tradeWidget.slotNo = slotNo;
                }));
            });
        }
    }

	public void OnClickReturnChat()
	{
		ChatWidget chatWidget = ManagerBase<WidgetManager>.Instance.GetWidget<ChatWidget>("Chat Widget");
		if(chatWidget != null)
		{
			chatWidget.OnClickReturnChat();
		}
	}
		
	#endregion

}
