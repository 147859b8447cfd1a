/*
 * Shows the local avatar's billing box entries in a reusable grid, with an empty view when there
 * are none. Clicking a slot sends a collect request and locks further clicks; the request callback
 * rebuilds the list and restores the scroll offset saved at click time. Closing refreshes the main
 * HUD's billing box and returns the UI to its basic state.
 */
using UnityEngine;

public class BillingBoxWidget : PopupBaseType1
{
    public UIReuseGrid	slotGrid;

    Transform			emptyView;
    /// <summary>
    /// Clip offset Y captured in OnClickGetItem; UpdateSlots reapplies it only when called with
    /// isRemain true.
    /// </summary>
    float				remainScrollY;
    /// <summary>
    /// Set once a collect request is sent and cleared only by SetupView, so one request is
    /// outstanding at a time.
    /// </summary>
    bool				isRequestLock;

	
	protected override void Start()
	{
		base.Start();

		SetupViewTransform(transform.Find("Child"));
		emptyView = transform.Find("Child/Panel/Empty");
	}

	protected override void OnUpdateView ()
	{
        SetupView();
	}

    public void SetupView(bool isRemain = false)
    {
        // Clearing the lock here is what re-enables clicks after the collect callback rebuilds the
        // view.
        isRequestLock = false;

        UpdateSlots(isRemain);
    }

	void UpdateSlots(bool isRemain = false)
	{
		// The grid is reset and emptied before re-adding, so repeated rebuilds don't duplicate
		// entries.
		slotGrid.ResetPosition();
		slotGrid.ClearItem(false);

        var actor = ManagerBase<DataManager>.Instance.GetMyAvatar();
        var count = 0;

        if(actor.BillingBox != null && actor.BillingBox.BillingList != null && actor.BillingBox.BillingList.Count > 0)
        {
            foreach(var item in actor.BillingBox.BillingList)
            {
                // count gives each entry its zero-based position in BillingList order.
                slotGrid.AddItem(new BillingBoxData(count, item), false);
                count++;
            }

            if(isRemain)
            {
                // Position and clip offset move by the same amount in opposite directions so
                // content stays put; e.g. a saved 240 gives localPosition.y -240 and clipOffset.y
                // 240.
                slotGrid.transform.parent.GetComponent<UIPanel>().transform.localPosition = new Vector2(0f, -remainScrollY);
                slotGrid.transform.parent.GetComponent<UIPanel>().clipOffset = new Vector2(0f, remainScrollY);
            }

            emptyView.gameObject.SetActive(false);
        }
        else
        {
            emptyView.gameObject.SetActive(true);
        }

        slotGrid.transform.parent.GetComponent<UIReuseScrollView>().DisableSpring();
		slotGrid.UpdateAll ();
	}

    public void OnClickClose()
    {
        // Does nothing unless IsExpanded returns true.
        if(IsExpanded() == false) { return; }

        var widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");

        if(widget != null)
        {
            widget.UpdateBillingBox();
        }

        ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }

    public void OnClickGetItem(GameObject slot)
    {
        if(isRequestLock) { return; }

        var screenPos = GUIUtil.UIWorldToUIScreenPoint(slot.transform.position);
        NetworkHelper.SendBillingCollect(slot.GetComponent<BillingBoxSlot>().itemData.Billing.BillingNo, screenPos, GOAction.New(this.gameObject).OnLive(() =>
        {
            // The callback is tied to this widget's GameObject and rebuilds with isRemain true so
            // the scroll position survives.
            SetupView(true);
        }));

        // The offset is captured now so the rebuild in the callback can restore where the user
        // was.
        remainScrollY = slotGrid.transform.parent.GetComponent<UIPanel>().clipOffset.y;
        isRequestLock = true;
    }

	void OnNavigateBack()
	{
        OnClickClose();
	}
}
