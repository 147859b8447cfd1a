/*
 * Drags a storage choose button and hands the gesture to its action's draggable. OnClone copies
 * the action and target from the source button to the copy's button, and OnDragDropStart reads
 * that action into the field, so moves and release depend on start having run first. Start also
 * hides the action menu while the Fishing Rod Widget is active, and hides the action tooltip.
 */
using UnityEngine;

public class DragDropStorageItemChooseItem : TDragDropItem
{
    private ITargetAction action;

    protected override void OnClone(GameObject source)
    {
        StorageItemChooseButton button = source.GetComponent<StorageItemChooseButton>();
        StorageItemChooseButton button2 = this.GetComponent<StorageItemChooseButton>();

        button2.action = button.action;
        button2.target = button.target;

        Vector2 touchPos = UICamera.currentTouch.pos;
        base.transform.localPosition = Vector3.zero;
        base.transform.position = ManagerBase<WidgetManager>.Instance.GetCamera().ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 0));
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        StorageItemChooseButton button = this.GetComponent<StorageItemChooseButton>();
        action = button.action;



        if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Fishing Rod Widget") == true)
        {
            ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
        }


        button.SwitchToDragView();
        action.GetDraggable().DragStart();
        ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Action Button");
    }

    protected override void OnDragDropMove(Vector2 delta)
    {
        base.OnDragDropMove(delta);

        // Move and release only forward to the draggable, which decides placement and drop
        // handling.
        action.GetDraggable().DragMove(this.transform);
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);

        action.GetDraggable().DragRelease(surface);
    }
}
