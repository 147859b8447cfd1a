/*
 * Mirrors the cabinet drag for cloth-bag slots: OnClone hides the copy's frame and icon
 * background, positions it at the touch point and caches the Closet Cabinet Widget object.
 * OnDragDropStart notifies UIManager and zeroes the vertical total. Each move highlights possible
 * cabinets while the pointer is over an AvatarCabinetSlot or an object named "FG", and hides them
 * otherwise. Release reactivates the source slot, ends the UI drag and hands the drop surface to
 * the source's AvatarClothSlot through DragEnd.
 */
using UnityEngine;

public class DragDropClothBagSlot : TDragDropItem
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

        // The lookup runs only when the copy is made, so a widget opened later is not picked up,
        // and a null result turns off highlighting for this drag.
        if (ManagerBase<WidgetManager>.Instance.GetWidget<ClosetCabinetWidget>("Closet Cabinet Widget") != null)
        {
            targetObj = ManagerBase<WidgetManager>.Instance.GetWidget<ClosetCabinetWidget>("Closet Cabinet Widget").gameObject;
        }
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();


        ManagerBase<UIManager>.Instance.ItemDragStart();

        deltaY = 0;

    }

    protected override void OnDragDropMove(Vector2 delta)
    {
        base.OnDragDropMove(delta);
        ManagerBase<UIManager>.Instance.ItemDragMove(this.transform);

        if (targetObj != null)
        {
            ClosetCabinetWidget cabWidget = targetObj.GetComponent<ClosetCabinetWidget>();



            if (UICamera.currentTouch != null)
            {
                GameObject target = UICamera.currentTouch.current;

                AvatarCabinetSlot s = target.GetComponent<AvatarCabinetSlot>();


                if ((s != null) || target.name.Equals("FG"))
                {
                    cabWidget.ShowPossibleCabinet(orginObject);
                }
                else
                {
                    cabWidget.HidePossibleCabinet();
                }
            }
            else
            {
                cabWidget.HidePossibleCabinet();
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

        AvatarClothSlot s = orginObject.GetComponent<AvatarClothSlot>();
        if (s != null)
        {
            s.DragEnd(surface);
        }
    }
}
