/*
 * Handles dragging a dweller order supply slot downward to add an order. OnClone hides the copy's
 * Child/BG image and places it under the touch point. On start the copy switches to its drag view
 * and the Dweller Order Supply Widget is notified, with its targets hidden. Moves accumulate the
 * vertical delta and show possible slots once the drag passes a twelfth of the screen height
 * downward; release reactivates the source and, past the same threshold, adds the order for it.
 */
using UnityEngine;

public class DragDropDwellerOrderSlot : TDragDropItem
{
    GameObject orginObject;

    float deltaY;

    protected override void OnClone(GameObject source)
    {
        orginObject = source;

        base.transform.Find("Child/BG").gameObject.SetActive(false);
   

        Vector2 touchPos = UICamera.currentTouch.pos;
        base.transform.localPosition = Vector3.zero;
        base.transform.position = ManagerBase<WidgetManager>.Instance.GetCamera().ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 0));
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        ManagerBase<UIManager>.Instance.ItemDragStart();

        GetComponent<DwellerOrderSupplySlot>().SwitchToDragView();

        DwellerOrderSupplyWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<DwellerOrderSupplyWidget>("Dweller Order Supply Widget");

        if (widget != null)
        {
            widget.OnDragStartSlot();
            widget.HidePossibleSlot();
        }


        deltaY = 0;

    }

    protected override void OnDragDropMove(Vector2 delta)
    {
        base.OnDragDropMove(delta);
        ManagerBase<UIManager>.Instance.ItemDragMove(this.transform);

        deltaY += delta.y;

        DwellerOrderSupplyWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<DwellerOrderSupplyWidget>("Dweller Order Supply Widget");

        if (widget != null)
        {
            // The limit is a twelfth of the height, so with a height of 1200 any total below -100
            // counts; this is a shorter drag than the eighth used for dweller actions.
            if (deltaY < -(ManagerBase<WidgetManager>.Instance.GetHeight() / 12))
            {
                widget.ShowPossibleSlot(orginObject);
            }
            else
            {
                widget.HidePossibleSlot();
            }
        }
    }
    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);


        if (orginObject != null)
        {
            orginObject.SetActive(true);
        }


        ManagerBase<UIManager>.Instance.ItemDragRelease();

        DwellerOrderSupplyWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<DwellerOrderSupplyWidget>("Dweller Order Supply Widget");

        if (widget != null)
        {
            widget.OnDragReleaseSlot();

            if (deltaY < -(ManagerBase<WidgetManager>.Instance.GetHeight() / 12))
            {
                widget.HidePossibleSlot();
                widget.AddDwellerOrder(orginObject);
            }
        }

    }

}
