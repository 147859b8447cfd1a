/*
 * Runs a popup that trades one dweller's tickets for another's at a fixed ratio, needChangeCount
 * tickets per target ticket, read from the constant table. Plus and Minus move changeTicketCount
 * and curSpendTicketCount together in steps of one trade. UpdateArrowIcon then derives the
 * remaining tickets and which buttons are on. The grid lists dwellers whose ticket allows
 * exchange, with town dwellers first, and marks the source and target rows. The public
 * ChangeTargetDweller(dw) sets the target. Exchange sends the spend count, and on success reloads
 * counts from the avatar's tickets.
 */
using UnityEngine;
using QuavaRix;
using Core;
using QuavaRix.Blueprint;
using System;
using System.Collections.Generic;

/// <summary>
/// IsBaseTicket marks the source dweller's row, and IsSelected highlights the source and the
/// current target.
/// </summary>
public class DwellerTicketChangeCellData : IReuseCellData
{
	public DwellerTicketChangeCellData (int index, QuavaRix.Blueprint.Dweller dwellerRef, DwellerData dwellerData, bool isBaseTicket, bool isSelected)
	{
		this.Index = index;
		this.DwellerRef = dwellerRef;
		this.DwellerData = dwellerData;
		this.IsBaseTicket = isBaseTicket;
		this.IsSelected = isSelected;
	}

	public int Index {
		get;
		set;
	}
	public bool IsBaseTicket {
		get;
		set;
	}
	public bool IsSelected {
		get;
		set;
	}
	public QuavaRix.Blueprint.Dweller DwellerRef {
		get;
		set;
	}
	public DwellerData DwellerData {
		get;
		set;
	}
}

public class DwellerTicketChangeWidget : PopupBaseTooltip
{
	public DwellerData myDwellerData;

	public QuavaRix.Blueprint.Dweller dwellerRef;

	QuavaRix.Blueprint.Dweller targetDwellerRef;

	public UIReuseGrid dwellerGrid;

	public UIButton BtnPlus;

	public UIButton BtnMinus;

	/// <summary>
	/// Plus and Minus keep curSpendTicketCount equal to changeTicketCount × needChangeCount.
	/// UpdateArrowIcon sets remainTicketCount to totalTicketCount − curSpendTicketCount.
	/// </summary>
	int needChangeCount;
	int totalTicketCount;
	int remainTicketCount;
	int curSpendTicketCount;
	int changeTicketCount;

	bool isRequestLock;

	protected override void Start ()
	{
		base.Start ();
		// The ratio is stored as a string, so a non-numeric value makes int.Parse throw here.
		needChangeCount = int.Parse (BlueprintStorage.Instance.Tables.Constant [ConstantType.DwellerTicketExchangeRatio].Value);
		SetupViewTransform (transform.Find ("Child"));
	}

	protected override void OnUpdateView ()
	{
		isRequestLock = false;
		UpdateDetailView ();
	}

	public void OnClickClose ()
	{
		// Closing is blocked while an exchange is pending. Otherwise it reopens the detail widget
		// with the same dweller.
		if (isRequestLock) {
			return;
		}

		Hide ();

		DwellerDetailWidget dwellerDetailWidget = WidgetManager.Instance.ShowWidget ("Dweller Detail Widget") as DwellerDetailWidget;
		dwellerDetailWidget.myDwellerData = myDwellerData;
		dwellerDetailWidget.dwellerRef = dwellerRef;
	}

	void OnNavigateBack ()
	{
		OnClickClose ();
	}

	public void OnClickPlus ()
	{
		// With ratio 5 and 12 tickets, two presses give spend 10, change 2 and remain 2, and a
		// third press is refused. remainTicketCount is recomputed by UpdateArrowIcon just after.
		if (remainTicketCount < needChangeCount) {
			return;
		}

		curSpendTicketCount += needChangeCount;
		changeTicketCount++;

		UpdateArrowIcon ();
	}

	public void OnClickMinus ()
	{
		if (changeTicketCount <= 0) {
			return;
		}

		curSpendTicketCount -= needChangeCount;
		changeTicketCount--;

		UpdateArrowIcon ();
	}

	public void OnClickExchange ()
	{
		if (isRequestLock) {
			return;
		}
		isRequestLock = true;
		// The screen point of the right icon is sent with the exchange request.
		Vector2 newPos = GUIUtil.UIWorldToUIScreenPoint (transform.Find ("Child/Change/Right").position);
		NetworkHelper.SendDwellerTicketExchange (
			newPos,
			dwellerRef.TicketID, 
			targetDwellerRef.TicketID, 
			curSpendTicketCount, 
			GOAction<DwellerResult>.New (gameObject).OnLive (
				result => {
					// On success the counts are reloaded and reset and the dweller list is
					// refreshed. On failure the popup hides.
					if (result == DwellerResult.Success) {
						ChangeTargetDweller ();
						var dwellerWidget = WidgetManager.Instance.GetWidget<DwellerWidget> ("Dweller Widget");
						if (dwellerWidget != null) {
							dwellerWidget.ResetDwellerView ();
						}
					} else {
						Hide ();
					}

				}
			)
		);
	}

	void UpdateDetailView ()
	{
		UpdateArrowIcon ();

		UpdateSelectedDwellerInfo ();
		ResetDwellerView ();
	}

	void UpdateArrowIcon ()
	{
		// Exchange is enabled once at least one trade is queued.
		transform.Find ("Child/Button-Change").GetComponent<UIButton> ().isEnabled = changeTicketCount > 0 ? true : false;

		// Without a target, Plus and Minus stay off and the count labels are not touched.
		if (targetDwellerRef == null) {
			BtnPlus.isEnabled = false;
			BtnMinus.isEnabled = false;
			return;
		}

		Transform t = transform.Find ("Child/Change");
		if (changeTicketCount <= 0) {
			t.Find ("Right/Count").GetComponent<UILabel> ().text = string.Empty;
		} else {
			t.Find ("Right/Count").GetComponent<UILabel> ().text = changeTicketCount.ToString ();
		}

		remainTicketCount = totalTicketCount - curSpendTicketCount;
		t.Find ("Left/Count").GetComponent<UILabel> ().text = remainTicketCount + "/" + needChangeCount;

		BtnPlus.isEnabled = (remainTicketCount < needChangeCount ? false : true);
		BtnMinus.isEnabled = (changeTicketCount <= 0 ? false : true);
	}

	void ChangeTargetDweller ()
	{
		UpdateTargetDwellerInfo ();
		UpdateSelectedDwellerInfo ();
		UpdateArrowIcon ();
		isRequestLock = false;
	}

	public void ChangeTargetDweller (QuavaRix.Blueprint.Dweller dw)
	{
		// A null argument keeps the current target and only redraws.
		if (dw != null) {
			targetDwellerRef = dw;
		}

		UpdateDwellerView ();
		ChangeTargetDweller ();
	}

	void UpdateTargetDwellerInfo ()
	{
		Transform t = transform.Find ("Child/Change");
		Npc npcRef = BlueprintStorage.Instance.Tables.Npc [targetDwellerRef.ID];
		// The Npc table is keyed by dweller ID, and the icon name is the npc name plus "_" and the
		// grade.
		t.Find ("Right").GetComponent<UITexture> ().mainTexture = ResourceHelper.GetNpcIconTexture (npcRef.Name + "_" + targetDwellerRef.Grade.ToString ());
		t.Find ("Right/Name").GetComponent<UILabel> ().text = npcRef.L10N ().ExtName;

		t.Find ("Right/Count").GetComponent<UILabel> ().text = string.Empty;
		t.Find ("Right/Info").gameObject.SetActive (false);

		curSpendTicketCount = 0;
		changeTicketCount = 0;
	}

	void UpdateSelectedDwellerInfo ()
	{
		Transform t = transform.Find ("Child/Change");
		Npc npcRef = BlueprintStorage.Instance.Tables.Npc [dwellerRef.ID];
		t.Find ("Left").GetComponent<UITexture> ().mainTexture = ResourceHelper.GetNpcIconTexture (npcRef.Name + "_" + dwellerRef.Grade.ToString ());

		// Total and remaining both start at the source ticket count held by the avatar.
		totalTicketCount = DataManager.Instance.GetMyAvatar ().Ticket.FindItemByRefID (dwellerRef.TicketID);
		remainTicketCount = totalTicketCount;

		t.Find ("Left/Name").GetComponent<UILabel> ().text = npcRef.L10N ().ExtName;
		t.Find ("Left/Count").GetComponent<UILabel> ().text = totalTicketCount + "/" + needChangeCount;
	}

	void UpdateDwellerView ()
	{
		foreach (var cellData in dwellerGrid.Items) {
			// Source rows are skipped, so the source keeps its highlight while the target row
			// changes.
			if (!((DwellerTicketChangeCellData)cellData).IsBaseTicket) {
				if (((DwellerTicketChangeCellData)cellData).DwellerRef.ID == this.targetDwellerRef.ID) {
					((DwellerTicketChangeCellData)cellData).IsSelected = true;
				} else {
					((DwellerTicketChangeCellData)cellData).IsSelected = false;
				}
			}
		}
		dwellerGrid.UpdateAll ();
	}

	void ResetDwellerView ()
	{
		dwellerGrid.ClearItem ();

		int i = 0;
		int selectedIndex = 0;
		TownData td = DataManager.Instance.GetTown ();
		List<int> orderedDweller = new List<int> ();
		List<int> nonDweller = new List<int> ();
		if (td.Dwellers != null && td.Dwellers.Count > 0) {
			for (i = 0; i < td.Dwellers.Count; ++i) {
				if (i < td.Dwellers.Count) {
					// Town dwellers whose ticket has exchange off are left out. Their group is not
					// added to orderedDweller, so a blueprint record of that group can still be
					// listed below, provided its own ticket allows exchange.
					if (!IsEnableExchangeTicket (td.Dwellers [i].DwellerRef.TicketID)) {
						continue;
					}

					if (this.dwellerRef.ID == td.Dwellers [i].DwellerRef.ID) {
						// selectedIndex takes the cell's Index value for the source dweller, and
						// the grid scrolls to it below.
						selectedIndex = i;
						dwellerGrid.AddItem (new DwellerTicketChangeCellData (i, td.Dwellers [i].DwellerRef, td.Dwellers [i], true, true), false);
					} else if (this.targetDwellerRef != null && this.targetDwellerRef.ID == td.Dwellers [i].DwellerRef.ID) {
						dwellerGrid.AddItem (new DwellerTicketChangeCellData (i, td.Dwellers [i].DwellerRef, td.Dwellers [i], false, true), false);
					} else {
						dwellerGrid.AddItem (new DwellerTicketChangeCellData (i, td.Dwellers [i].DwellerRef, td.Dwellers [i], false, false), false);
					}
					orderedDweller.Add (td.Dwellers [i].DwellerRef.GroupID);
				}
			}
		}

		// Adds one record per group not yet listed, skipping tickets that do not allow exchange. i
		// carries on from the town count.
		foreach (KeyValuePair<int, QuavaRix.Blueprint.Dweller> kv in BlueprintStorage.Instance.Tables.Dweller.Records) {
			if (orderedDweller.Contains (kv.Value.GroupID)) {
				continue;
			}

			if (nonDweller.Contains (kv.Value.GroupID)) {
				continue;
			}

			if (!IsEnableExchangeTicket (kv.Value.TicketID)) {
				continue;
			}

			if (this.dwellerRef.ID == kv.Value.ID) {
				selectedIndex = i;
				dwellerGrid.AddItem (new DwellerTicketChangeCellData (i, kv.Value, null, true, true), false);
			} else if (this.targetDwellerRef != null && this.targetDwellerRef.ID == kv.Value.ID) {
				dwellerGrid.AddItem (new DwellerTicketChangeCellData (i, kv.Value, null, false, true), false);
			} else {
				dwellerGrid.AddItem (new DwellerTicketChangeCellData (i, kv.Value, null, false, false), false);
			}
			i++;
			nonDweller.Add (kv.Value.GroupID);
		}

		dwellerGrid.transform.parent.GetComponent<UIReuseScrollView> ().DisableSpring ();
		dwellerGrid.UpdateAll ();
		// The grid resets to the start, then moves to the source dweller's index.
		dwellerGrid.ResetPosition ();
		dwellerGrid.SetPosition (selectedIndex);
			
	}

	bool IsEnableExchangeTicket (int refID)
	{
		// The Exchange flag of the ticket record decides whether a dweller can appear in this
		// list.
		return BlueprintStorage.Instance.Tables.Ticket [refID].Exchange;
	}
}
