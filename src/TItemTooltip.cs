/*
 * Remembers the item type and ref given through SetItem. On press it shows the tooltip widget that
 * matches the type next to this slot, and on release it hides that widget. Stuff, furniture and
 * tickets share the storage item tooltip, which is told the storage type; equipment and artifacts
 * each use their own tooltip.
 */
using UnityEngine;

/// <summary>
/// Shows the tooltip of the item that its slot holds while the slot is pressed.
/// </summary>
public class TItemTooltip : MonoBehaviour
{
	private TItemType itemType;
	private int itemRef;

	public void SetItem(TItemType itemType, int itemRef)
	{
		this.itemType = itemType;
		this.itemRef = itemRef;
	}

	private void OnPress(bool pressed)
	{
		// The widget id is worked out before the press check, so the release hides the same widget
		// the press showed.
		string widgetID = this.itemType == TItemType.Equipment ? "Tooltip Equipment" : this.itemType == TItemType.Artifact ? "Tooltip Prop Action" : "Tooltip Storage Item";
		if (!pressed)
		{
			ManagerBase<WidgetManager>.Instance.HideWidget(widgetID);
			return;
		}
		// Types without a case here show nothing on press, although the release still hides the
		// storage item tooltip.
		switch (this.itemType)
		{
		case TItemType.Stuff:
			(ManagerBase<WidgetManager>.Instance.ShowWidget(widgetID) as TooltipStorageItem).UpdateView(this.itemRef, this.transform, StorageType.Stuff);
			break;
		case TItemType.Furniture:
			(ManagerBase<WidgetManager>.Instance.ShowWidget(widgetID) as TooltipStorageItem).UpdateView(this.itemRef, this.transform, StorageType.Furniture);
			break;
		case TItemType.Ticket:
			(ManagerBase<WidgetManager>.Instance.ShowWidget(widgetID) as TooltipStorageItem).UpdateView(this.itemRef, this.transform, StorageType.Ticket);
			break;
		case TItemType.Equipment:
			(ManagerBase<WidgetManager>.Instance.ShowWidget(widgetID) as TooltipEquipment).UpdateView(this.itemRef, this.transform, TooltipEquipment.ActionMode.None, false);
			break;
		case TItemType.Artifact:
			(ManagerBase<WidgetManager>.Instance.ShowWidget(widgetID) as TooltipPropAction).UpdateView(this.itemRef, this.transform, IdentifierType.FieldDeco, false);
			break;
		}
	}
}
