/*
 * Shows one supply item for a dweller order, with its remaining stock, and lets the player drag it
 * into the order in order mode. UpdateView stores the item and scroll view and sets haveCount to
 * the stored count minus the count already ordered. Any press starts a half-second hold that opens
 * a storage tooltip unless the press is released first. In order mode, dragging more than 50 units
 * downward on an item with stock hands control to DragDropDwellerOrderSlot. When that drag
 * finishes, the scroll view springs back to the position saved at press time.
 */
using UnityEngine;
using System.Collections;

public class DwellerOrderSupplySlot : MonoBehaviour
{
    public UITexture iconTexture;

    int haveCount;
    public QuavaRix.Blueprint.Stuff itemRef;

    Vector3 startOffset;
    UIScrollView scrollView;
    bool isOrderMode;
    bool waitForTooltip;
    
    public void UpdateView(QuavaRix.Blueprint.Stuff itemRef,UIScrollView scrollView,int orderedCount,bool isOrderMode)
    {
        this.itemRef = itemRef;
        this.scrollView = scrollView;
        this.isOrderMode = isOrderMode;

        iconTexture.mainTexture = ResourceHelper.GetItemIconTextureByName(itemRef.Name);

        // For example, 5 in storage with 2 already ordered gives 3. The value can drop to zero or
        // below, and the label turns red in that case.
        haveCount = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(itemRef.ID)-orderedCount;
        transform.Find("Child/Storage").GetComponent<UILabel>().text = haveCount.ToString();
        transform.Find("Child/Storage").GetComponent<UILabel>().color = haveCount>0?new Color32(0xff,0xff,0xff,0xff):new Color32(0xff,0x00,0x00,0xff);	

        transform.GetComponent<UIDragScrollView>().scrollView = scrollView;
        // Dragging is only enabled in order mode, and OnPressSlot disables it again so a drag can
        // start only through OnDrag.
        transform.GetComponent<DragDropDwellerOrderSlot>().enabled = isOrderMode;
    }

    public void OnPressSlot()
    {
        StartCoroutine(WaitForTooltipOpen());

        if (!isOrderMode)
        {
            return;
        }

        transform.GetComponent<DragDropDwellerOrderSlot>().enabled = false;
        // Saves the scroll position at press time, with the clip region's x negated, as the target
        // for the spring-back after a drag.
        startOffset = new Vector3(-scrollView.panel.finalClipRegion.x, scrollView.transform.localPosition.y, 0);
    }


    IEnumerator WaitForTooltipOpen()
    {
        waitForTooltip = true;
        var current = Time.realtimeSinceStartup;
        // Waits half a second of real time, checking each frame. OnReleaseSlot clears
        // waitForTooltip, which cancels the tooltip.
        while(current + 0.5f > Time.realtimeSinceStartup)
        {
            if (!waitForTooltip) yield break;
            yield return null;
        }
        (ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem)
                    .UpdateViewHideCount(itemRef.ID,transform, StorageType.Stuff);
        waitForTooltip = false;
    }

    public void OnClickSlot()
    {
        // A click only matters when no stock is left, and then the supply widget shows its guide
        // tooltip at this slot.
        if(haveCount <=0)
        {   
            var widget = ManagerBase<WidgetManager>.Instance.GetWidget<DwellerOrderSupplyWidget>("Dweller Order Supply Widget");
            widget.ShowGuideTooltip(transform);
            return;
        }
    }

    public void OnReleaseSlot()
    {
        ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");
        waitForTooltip = false;

        if (!isOrderMode)
        {
            return;
        }

        transform.GetComponent<DragDropDwellerOrderSlot>().enabled = false;
    }

    public void SwitchToDragView()
    {
        if (!isOrderMode)
        {
            return;
        }

        transform.Find("Child/BG").gameObject.SetActive(false);
        transform.Find("Child/Storage").gameObject.SetActive(false);
    }

    public void OnDrag()
    {
        if (!isOrderMode)
        {
            return;
        }
        if (haveCount <= 0)
        {
            return;
        }

        if (GetComponent<DragDropDwellerOrderSlot>().enabled == false)
        {
            if (GetComponentInParent<DwellerOrderSupplyWidget>().isSlotDragging)
            {
                return;
            }

            // The drag starts only once the touch has moved more than 50 units downward in total.
            // Smaller or upward movement leaves the list scrolling.
            if (UICamera.currentTouch.totalDelta.y < -50)
            {
                var scrollView = GetComponent<UIDragScrollView>().scrollView;
                // This handler runs once: it springs the panel back to startOffset and then sets
                // onDragFinished to null, which also removes any other handlers.
                scrollView.onDragFinished += () => {
                    SpringPanel.Begin(scrollView.panel.cachedGameObject, startOffset, 8f);
                    scrollView.onDragFinished = null;
                };

                GetComponent<DragDropDwellerOrderSlot>().enabled = true;
                GetComponent<DragDropDwellerOrderSlot>().StartDragging();
            }
        }
    }
}
