/*
 * Holds the raft column shown in one waiting slot and, on click, opens the storage-item tooltip
 * for that column's item anchored at this slot. Any open tooltip is hidden first so the new one is
 * placed here. SetHideTimer waits one second and then hides it.
 */
using System.Collections;
using QuavaRix;
using UnityEngine;
using QuavaRix.Blueprint;
using Blueprint = QuavaRix.Blueprint;

public class RaftWaitBoxSlot : MonoBehaviour
{
	public RaftColumn column = null;

	public void UpdateSlot(RaftColumn column)
	{
		this.column = column;
	}
	public void OnClickSlot(UnityEngine.GameObject slot)
	{
		if (column == null)
			return;

		if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Tooltip Storage Item"))
		{
			ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");
		}

		var w = ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item");
		TooltipStorageItem strorageWidget = w as TooltipStorageItem;
		strorageWidget.UpdateView(column.ItemRef, transform, StorageType.Stuff, true);
	}

	IEnumerator SetHideTimer()
	{
		yield return new WaitForSeconds(1.0f);
		HideToolTip();
		yield break;
	}

	public void HideToolTip()
	{
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");
	}

}
