/*
 * Handles dragging a factory recipe slot downward to start making it. OnClone records the
 * FactoryWidget that contains the source, hides the source and the copy's BG, and places the copy
 * under the touch point. Moves keep the widget's tooltip on the copy and highlight possible slots
 * once the drag passes a quarter of the screen height downward. Release reactivates the source,
 * ends the UI drag and, past the same threshold, starts production with the source's
 * FactoryRecipeSlot.
 */
using UnityEngine;

public class DragDropFactorySlot : TDragDropItem
{
    GameObject orginObject;

    GameObject parentObject;

    float deltaY;

    protected override void OnClone(GameObject source)
    {
        // This is the nearest FactoryWidget ancestor of the source; moves and release use it,
        // while OnDragDropStart fetches the widget by name instead.
        parentObject = NGUITools.FindInParents<FactoryWidget>(source.gameObject).gameObject;
        orginObject = source;
        orginObject.SetActive(false);

        base.transform.Find("BG").gameObject.SetActive(false);

        Vector2 touchPos = UICamera.currentTouch.pos;
        base.transform.localPosition = Vector3.zero;
        base.transform.position = ManagerBase<WidgetManager>.Instance.GetCamera().ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, 0));
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        ManagerBase<UIManager>.Instance.ItemDragStart();

        FactoryRecipeSlot slot = GetComponent<FactoryRecipeSlot>();
        slot.SwitchToDragView();

        FactoryWidget bagwidget = ManagerBase<WidgetManager>.Instance.GetWidget<FactoryWidget>("Factory Widget");
        bagwidget.OnDragStartFactorySlot();

        deltaY = 0;

    }

    protected override void OnDragDropMove(Vector2 delta)
    {
        base.OnDragDropMove(delta);


        if (parentObject != null)
        {
            parentObject.GetComponent<FactoryWidget>().UpdateTooltipPos(this.transform);
        }

        ManagerBase<UIManager>.Instance.ItemDragMove(this.transform);

        deltaY += delta.y;

        if (parentObject != null)
        {
            FactoryWidget bagwidget = parentObject.GetComponent<FactoryWidget>();

            // With a height of 1000 the limit is -250, the longest drag among these slot handlers.
            if (deltaY < -(ManagerBase<WidgetManager>.Instance.GetHeight() / 4))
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

        if (orginObject == null)
        {
            return;
        }

        orginObject.SetActive(true);
        ManagerBase<UIManager>.Instance.ItemDragRelease();



        if (parentObject == null)
        {
            return;
        }

        FactoryWidget factoryWidget = parentObject.GetComponent<FactoryWidget>();
        factoryWidget.OnDragReleaseFactorySlot();



        if (deltaY < -(ManagerBase<WidgetManager>.Instance.GetHeight() / 4))
        {
            factoryWidget.HidePossibleSlot();
            factoryWidget.OnMakeStart(orginObject.GetComponent<FactoryRecipeSlot>());

            return;
        }

    }

}
