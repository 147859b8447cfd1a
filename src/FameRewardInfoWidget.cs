/*
 * Fame reward list popup. Start copies every Fame record into fameList. Each view update sorts
 * that list by descending ID, destroys the old slots, and creates one FameRewardSlot per fame,
 * passing the shared scroll view and that fame's first payment bonus record. A button opens the
 * Fame Info Widget.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix.Blueprint;
using QuavaRix;

public class FameRewardCellData : IReuseCellData
{
	public Fame Fame = null;

	public FameRewardCellData(int index, Fame fame)
	{
		this.Index = index;

		this.Fame = fame;
	}

	public int Index { get; set; }
}

public class FameRewardInfoWidget : PopupBaseType1 {

	public UIGrid uiGrid;
	public GameObject rewardSlot;

	/// <summary>
	/// Filled once in Start and sorted in place on every ResetLayout.
	/// </summary>
	private List<Fame> fameList = new List<Fame>();

	protected override void Start ()
	{
		base.Start();

		SetupViewTransform(transform.Find("Child"));

		foreach(KeyValuePair<int, Fame> _data in BlueprintStorage.Instance.Tables.Fame.Records)
		{
			fameList.Add(_data.Value);
		}
	}

	protected override void OnUpdateView () {
		ResetLayout();
	}

	void ResetLayout()
	{

		fameList.Sort(delegate(Fame obj1, Fame obj2) {
			// Sorts by descending ID, so the highest fame ID goes into the slot named "0".
			return obj2.ID - obj1.ID;
		});

		UIScrollView scrollView = uiGrid.transform.parent.GetComponent<UIScrollView>();

		if(fameList != null)
		{	
			FamePaymentBonus paymentBonus = null;

			// Removes the slots of an earlier view update before adding new ones.
			NGUITools.DestroyChildren(uiGrid.transform);

			// Slots are named by their position after sorting: "0", "1", "2" and so on.
			for(short i=0; i< fameList.Count; i++) {
				GameObject slot = NGUITools.AddChild(uiGrid.gameObject, rewardSlot);
				slot.name = i.ToString();

				paymentBonus = null;

				// A fame with no matching bonus record gets null and therefore no bonus slot.
				foreach(KeyValuePair<int, FamePaymentBonus> _data in BlueprintStorage.Instance.Tables.FamePaymentBonus.Records)
				{
					if(_data.Value.Fame == fameList[i].ID)
					{
						paymentBonus = _data.Value;
						break;
					}
				}

				slot.GetComponent<FameRewardSlot>().UpdateView(fameList[i], scrollView, paymentBonus);
			}

		}

		uiGrid.Reposition();
	}

#region button
	public void OnClickFameInfo() {

		if(!IsExpanded()) {
			return;
		}

		ManagerBase<WidgetManager>.Instance.ShowWidget("Fame Info Widget");

	}

	public void OnClickClose()
	{
		if(!IsExpanded()) {
			return;
		}

		// The popup hides in both branches. It returns to the basic UI state only when neither the
		// Ranking nor the SocialInfo widget is active.
		if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Ranking Widget") == true ||
		ManagerBase<WidgetManager>.Instance.IsWidgetActive("SocialInfo Widget") == true)
		{
			Hide();
		}
		else {
			Hide();

			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}

	}
#endregion
	void OnNavigateBack()
	{
		OnClickClose();
	}
}
