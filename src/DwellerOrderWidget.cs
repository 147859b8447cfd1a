/*
 * Lists every dweller in a reusable grid: first each dweller in the town, then one blueprint
 * record for each dweller group the town lacks, with null dweller state. ResetDwellerOrderView
 * rebuilds the list and clears isRequestLock. The supply popup sets that lock when it sends a
 * request and hands this method over as the response callback. When this popup shrinks, the quest
 * widget's dweller icon is refreshed.
 */
using Core;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class DwellerOrderWidget : PopupBaseType1
{
	public UIReuseGrid dwellerGrid;

	public GameObject orderPrefab;

	public bool isRequestLock;

	protected override void Start ()
	{
		base.Start ();
		SetupViewTransform (this.transform.Find ("Child"));
	}

	protected override void OnUpdateView ()
	{
		ResetDwellerOrderView ();
	}

	protected override void OnBeginShrink ()
	{
		QuestWidget questWidget = WidgetManager.Instance.GetWidget<QuestWidget> ("Quest Widget");
		if (questWidget != null) {
			questWidget.RefreshDwellerIcon ();
		}
	}

	public void ResetDwellerOrderView ()
	{
		// Clearing the lock here is what lets the supply popup send another request after a
		// response.
		isRequestLock = false;
		dwellerGrid.ResetPosition ();
		dwellerGrid.ClearItem ();

		int i = 0;

		TownData td = DataManager.Instance.GetTown ();

		List<int> orderedDweller = new List<int> ();
		List<int> nonDweller = new List<int> ();

		if (td.Dwellers != null && td.Dwellers.Count > 0) {
			for (i = 0; i < td.Dwellers.Count; ++i) {
				if (i < td.Dwellers.Count) {
					dwellerGrid.AddItem (new DwellerCellData (i, td.Dwellers [i].DwellerRef, td.Dwellers [i]), false);
					orderedDweller.Add (td.Dwellers [i].DwellerRef.GroupID);
				}
			}
		}

		// orderedDweller skips groups already in the town. nonDweller keeps one record per missing
		// group, the first met in table order. Index i carries on from the town count, so cell
		// indices stay contiguous.
		foreach (KeyValuePair<int, QuavaRix.Blueprint.Dweller> kv in BlueprintStorage.Instance.Tables.Dweller.Records) {
			if (orderedDweller.Contains (kv.Value.GroupID)) {
				continue;
			}

			if (nonDweller.Contains (kv.Value.GroupID)) {
				continue;
			}
			dwellerGrid.AddItem (new DwellerCellData (i, kv.Value, null), false);
			i++;
			nonDweller.Add (kv.Value.GroupID);
		}

		// Spring is turned off before UpdateAll, which redraws the cells from the rebuilt item
		// list.
		dwellerGrid.transform.parent.GetComponent<UIReuseScrollView> ().DisableSpring ();
		dwellerGrid.UpdateAll ();

	}

	public void OnClickReward ()
	{
		if (WidgetManager.Instance.IsWidgetActive ("Dweller Order Reward Widget")) {
			return;
		}
		WidgetManager.Instance.ShowWidget ("Dweller Order Reward Widget");
	}

	public void OnClickClose ()
	{
		UIManager.Instance.ChangeToBasicState ();
	}

	void OnNavigateBack ()
	{
		OnClickClose ();
	}
}
