/*
 * Handles dragging a random box slot upward to set a new random box. OnClone hides the copy's BG
 * and places it under the touch point. On start the copy switches to its drag view and the
 * RandomBox Widget is notified, with its targets hidden. Moves sum the vertical delta and show
 * possible slots while the total is above a sixth of the screen height; release reactivates the
 * source and, if the same test passes, calls SetNewRandomBox with it.
 */
using UnityEngine;

public class DragDropRandomBoxSlot : TDragDropItem
{
    GameObject orginObject;

    float deltaY;

   protected override void OnClone(GameObject source)
    {
        orginObject = source;


        
        base.transform.Find("BG").gameObject.SetActive(false);
     

        Vector2 touchPos = UICamera.currentTouch.pos;
        base.transform.localPosition = Vector3.zero;
        base.transform.position = ManagerBase<WidgetManager>.Instance.GetCamera().ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 0));
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        ManagerBase<UIManager>.Instance.ItemDragStart();

        RandomBoxSlot slot = GetComponent<RandomBoxSlot>();
        slot.SwitchToDragView();


        RandomBoxWidget bagwidget = ManagerBase<WidgetManager>.Instance.GetWidget<RandomBoxWidget>("RandomBox Widget");

        if (bagwidget != null)
        {
            bagwidget.OnDragStartSlot();
            bagwidget.HidePossibleSlot();
        }


        deltaY = 0;

    }

    protected override void OnDragDropMove(Vector2 delta)
    {
        base.OnDragDropMove(delta);
        ManagerBase<UIManager>.Instance.ItemDragMove(this.transform);

        deltaY += delta.y;

        RandomBoxWidget bagwidget = ManagerBase<WidgetManager>.Instance.GetWidget<RandomBoxWidget>("RandomBox Widget");

        if (bagwidget != null)
        {
            // Unlike the dweller and factory slots, this test is positive, so the drag must go
            // upward; with a height of 1200 any total above 200 counts.
            if (deltaY > ManagerBase<WidgetManager>.Instance.GetHeight() / 6)
            {
                bagwidget.ShowPossibleSlot(orginObject);
            }
            else
            {
                bagwidget.HidePossibleSlot();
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



        RandomBoxWidget bagwidget = ManagerBase<WidgetManager>.Instance.GetWidget<RandomBoxWidget>("RandomBox Widget");

        if(bagwidget!=null)
        {
            bagwidget.OnDragReleaseSlot();

            if (deltaY > ManagerBase<WidgetManager>.Instance.GetHeight() / 6)
            {
                bagwidget.HidePossibleSlot();
                bagwidget.SetNewRandomBox(orginObject);
            }
        }
        

    }

}
