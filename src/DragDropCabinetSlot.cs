/*
 * Drives dragging a cabinet slot: OnClone hides the copy's frame and icon background, places it
 * under the touch point and caches the Closet Cabinet Widget object. While the copy moves, the
 * widget highlights possible cloth bags whenever the pointer is over an AvatarClothSlot or an
 * object named "BagFrame", and clears the highlight otherwise. On release the source slot is shown
 * again, and its AvatarCabinetSlot, if it has one, receives the drop surface through DragEnd.
 */
using UnityEngine;

public class DragDropCabinetSlot : TDragDropItem
{
    GameObject orginObject;

    float deltaY;

    GameObject targetObj;
    protected override void OnClone(GameObject source)
    {

        base.transform.Find("Frame").gameObject.SetActive(false);
        base.transform.Find("Icon/BG").gameObject.SetActive(false);

        orginObject = source;

        Vector2 touchPos = UICamera.currentTouch.pos;
        base.transform.localPosition = Vector3.zero;
        base.transform.position = ManagerBase<WidgetManager>.Instance.GetCamera().ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 0));

        // If the widget is not open at this point, targetObj stays null and OnDragDropMove skips
        // all bag highlighting for this drag.
        if(ManagerBase<WidgetManager>.Instance.GetWidget<ClosetCabinetWidget>("Closet Cabinet Widget")!=null)
        {
            targetObj = ManagerBase<WidgetManager>.Instance.GetWidget<ClosetCabinetWidget>("Closet Cabinet Widget").gameObject;
        }
    }
   
    protected override void OnDragDropMove(Vector2 delta)
    {
        base.OnDragDropMove(delta);
        ManagerBase<UIManager>.Instance.ItemDragMove(this.transform);

        if (targetObj != null)
        {
            ClosetCabinetWidget cabWidget = targetObj.GetComponent<ClosetCabinetWidget>();



            // With no current touch there is nothing under the pointer, so any highlight is
            // cleared.
            if (UICamera.currentTouch != null)
            {
                GameObject target = UICamera.currentTouch.current;

                AvatarClothSlot s = target.GetComponent<AvatarClothSlot>();


                if ((s != null) || target.name.Equals("BagFrame"))
                {
                    cabWidget.ShowPossibleClothBag(orginObject);
                }
                else
                {
                    cabWidget.HidePossibleClothBag();
                }
            }
            else
            {
                cabWidget.HidePossibleClothBag();
            }
        }

        deltaY += delta.y;


    }
    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        if (orginObject != null)
        {
            orginObject.SetActive(true);
        }
        ManagerBase<UIManager>.Instance.ItemDragRelease();



        AvatarCabinetSlot s = orginObject.GetComponent<AvatarCabinetSlot>();
        if (s != null)
        {
            s.DragEnd(surface);
        }

    }
}
