/*
 * Handles dragging a dweller action slot downward to run it. On start the source slot switches to
 * its drag-hide face and the dragged copy to its drag view, and the Dweller Widget is told a drag
 * began, with its targets hidden. Each move adds the vertical delta to deltaY and highlights
 * possible action slots once the total passes an eighth of the screen height downward. Release
 * restores the source face and, if the same threshold still holds, runs the action for the source
 * slot.
 */
using UnityEngine;

public class DragDropDwellerActionSlot : TDragDropItem
{
    GameObject orginObject;

    float deltaY;

    protected override void OnClone(GameObject source)
    {
        orginObject = source;

        Vector2 touchPos = UICamera.currentTouch.pos;
        base.transform.localPosition = Vector3.zero;
        base.transform.position = ManagerBase<WidgetManager>.Instance.GetCamera().ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 0));
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        ManagerBase<UIManager>.Instance.ItemDragStart();

        orginObject.transform.GetComponent<DwellerActionWaitSlot>().SwitchToDragHideFace(true);
        GetComponent<DwellerActionWaitSlot>().SwitchToDragView();

        DwellerWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<DwellerWidget>("Dweller Widget");

        if (widget != null)
        {
            widget.OnDragStartActionSlot();
            widget.HidePossibleActionSlot();
        }


        deltaY = 0;

    }

    protected override void OnDragDropMove(Vector2 delta)
    {
        base.OnDragDropMove(delta);
        ManagerBase<UIManager>.Instance.ItemDragMove(this.transform);

        deltaY += delta.y;

        DwellerWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<DwellerWidget>("Dweller Widget");

        if (widget != null)
        {
            // Example: with GetHeight() returning 960 the limit is -120, so a deltaY of -150 shows
            // the highlight and -100 hides it.
            if (deltaY < -(ManagerBase<WidgetManager>.Instance.GetHeight() / 8))
            {
                widget.ShowPossibleActionSlot(orginObject);
            }
            else
            {
                widget.HidePossibleActionSlot();
            }
        }
    }
    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        ManagerBase<UIManager>.Instance.ItemDragRelease();

        if(orginObject != null)
        {
            orginObject.transform.GetComponent<DwellerActionWaitSlot>().SwitchToDragHideFace(false);
        }
        

        DwellerWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<DwellerWidget>("Dweller Widget");

        if (widget != null)
        {
            widget.OnDragReleaseActionSlot();

            // This is the same test as in OnDragDropMove, so the outcome of the drop matches the
            // highlight shown on the last move.
            if (deltaY < -(ManagerBase<WidgetManager>.Instance.GetHeight() / 8))
            {
                widget.HidePossibleActionSlot();
                widget.RunDwellerActionSlot(orginObject);
            }
        }

    }

}
