/*
 * Drags a target action button and passes the gesture to its action's draggable. OnClone copies
 * the action from the source button. OnDragDropStart clears the selection unless cinematic mode is
 * on, stores the action, switches to the drag view, starts the draggable and hides the action
 * tooltip. Release hands the drop surface to the draggable.
 */
using UnityEngine;

public class DragDropTargetActionItem : TDragDropItem
{

    private ITargetAction action;

    protected override void OnClone(GameObject source)
    {
        TargetActionButton button = source.GetComponent<TargetActionButton>();
        TargetActionButton button2 = this.GetComponent<TargetActionButton>();

        button2.action = button.action;

        Vector2 touchPos = UICamera.currentTouch.pos;
        base.transform.localPosition = Vector3.zero;
        base.transform.position = ManagerBase<WidgetManager>.Instance.GetCamera().ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 0));
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        if (ManagerBase<UIManager>.Instance.IsCinematicMode() == false)
        {
            ManagerBase<UIManager>.Instance.DeselectObject();
        }


        TargetActionButton button = this.GetComponent<TargetActionButton>();
        action = button.action;
        button.SwitchToDragView();
        action.GetDraggable().DragStart();
        ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Action Button");
    }

    protected override void OnDragDropMove(Vector2 delta)
    {
        base.OnDragDropMove(delta);

        // This step is skipped when no action or draggable is set, but the copy is still moved
        // below.
        if (action != null && action.GetDraggable() != null)
        {
            action.GetDraggable().DragMove(this.transform);
        }


        // The copy is snapped to the current touch point on every move, in addition to whatever
        // the base move does.
        Vector2 touchPos = UICamera.currentTouch.pos;
        base.transform.localPosition = Vector3.zero;
        base.transform.position = ManagerBase<WidgetManager>.Instance.GetCamera().ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 0));
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);

        action.GetDraggable().DragRelease(surface);
    }
}
