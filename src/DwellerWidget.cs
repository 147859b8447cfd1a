using System.Collections.Generic;
using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// The town's residents; the tab buttons are "Tabs/N/Off/Back". Tabs 1 and 2 list the residents
/// (all groups, or only the invited ones); a resident not yet invited shows "Locked", and a touch
/// opens its detail. Tab 3 shows the action slots of the town's capacity ("00", "01", ...; "Owned"
/// while a resident runs in it, a touch stops it) and the invited residents that wait; dragging a
/// waiting one down onto the slots runs its action.
/// </summary>
public class DwellerWidget : PopupBaseType1
{
	private const int ActionTab = 3;

	public GameObject dwellerSlotPrefab;
	public GameObject actionSlotPrefab;
	public GameObject actionWaitSlotPrefab;

	public UIGrid dwellerGrid;
	public UIGrid actionGrid;
	public UIGrid actionWaitGrid;
	public Transform tabs;

	private int tabIndex = 1;
	private bool slotDragging;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		RefreshView();
	}

	public void RefreshView()
	{
		for (int i = 1; i <= ActionTab; i++)
		{
			tabs.Find(i + "/On").gameObject.SetActive(i == tabIndex);
			tabs.Find(i + "/Off").gameObject.SetActive(i != tabIndex);
		}
		viewTransform.Find("List").gameObject.SetActive(tabIndex != ActionTab);
		viewTransform.Find("Action").gameObject.SetActive(tabIndex == ActionTab);

		if (tabIndex == ActionTab)
		{
			UpdateActionView();
		}
		else
		{
			ResetDwellerView();
		}
	}

	/// <summary>
	/// One slot per resident group, named by the group's first resident ref, invited ones first.
	/// </summary>
	public void ResetDwellerView()
	{
		TownData town = ManagerBase<DataManager>.Instance.GetMyTown();
		Clear(dwellerGrid);

		foreach (DwellerData dweller in town.Dwellers)
		{
			AddDwellerSlot(dweller.DwellerRef, dweller);
		}
		if (tabIndex != 2)
		{
			HashSet<int> groups = new HashSet<int>();
			town.Dwellers.ForEach(a => groups.Add(a.GroupID));
			foreach (Dweller dwellerRef in BlueprintStorage.Instance.Tables.Dweller.Records.Values)
			{
				if (groups.Add(dwellerRef.GroupID))
				{
					AddDwellerSlot(dwellerRef, null);
				}
			}
		}
		dwellerGrid.Reposition();
	}

	private void AddDwellerSlot(Dweller dwellerRef, DwellerData dweller)
	{
		GameObject slot = NGUITools.AddChild(dwellerGrid.gameObject, dwellerSlotPrefab);
		slot.name = dwellerRef.ID.ToString();
		Npc npc = BlueprintStorage.Instance.Tables.Npc[dwellerRef.ID];
		slot.transform.Find("Face").GetComponent<UITexture>().mainTexture = ResourceHelper.GetDwellerIconTexture(npc.Name);
		slot.transform.Find("Name").GetComponent<UILabel>().text = npc.L10N().ExtName;
		slot.transform.Find("Locked").gameObject.SetActive(dweller == null);
		slot.transform.Find("Running").gameObject.SetActive(dweller != null && dweller.ActionState == QuavaRix.DwellerActionState.Running);
		// A touch on the slot opens its detail.
		SetClick(slot, "OnClickDweller");
	}

	private void SetClick(GameObject slot, string method)
	{
		EventDelegate click = new EventDelegate(this, method);
		click.parameters[0] = new EventDelegate.Parameter { obj = slot.transform, field = "gameObject" };
		EventDelegate.Set(slot.GetComponent<UIEventTrigger>().onClick, click);
	}

	private void UpdateActionView()
	{
		TownData town = ManagerBase<DataManager>.Instance.GetMyTown();
		List<DwellerData> running = town.Dwellers.FindAll(a => a.ActionState == QuavaRix.DwellerActionState.Running);
		List<DwellerData> waiting = town.Dwellers.FindAll(a => a.ActionState != QuavaRix.DwellerActionState.Running);

		Clear(actionGrid);
		for (int i = 0; i < town.DwellerActionCapacity; i++)
		{
			GameObject slot = NGUITools.AddChild(actionGrid.gameObject, actionSlotPrefab);
			slot.name = i.ToString("00");
			bool owned = i < running.Count;
			slot.transform.Find("Owned").gameObject.SetActive(owned);
			slot.transform.Find("Possible").gameObject.SetActive(false);
			if (owned)
			{
				slot.transform.Find("Owned/Face").GetComponent<UITexture>().mainTexture = ResourceHelper.GetDwellerIconTexture(running[i].NpcRef.Name);
				// A touch on a working resident's slot stops its work.
				SetClick(slot, "OnClickActionSlot");
			}
		}
		actionGrid.Reposition();

		Clear(actionWaitGrid);
		for (int i = 0; i < waiting.Count; i++)
		{
			GameObject slot = NGUITools.AddChild(actionWaitGrid.gameObject, actionWaitSlotPrefab);
			slot.name = i.ToString("00");
			slot.GetComponent<DwellerActionWaitSlot>().SetData(waiting[i]);
		}
		actionWaitGrid.Reposition();
	}

	/// <summary>
	/// Children go at once: Destroy waits for the frame's end, and the new slots reuse the names.
	/// </summary>
	private static void Clear(UIGrid grid)
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in grid.transform)
		{
			children.Add(child);
		}
		foreach (Transform child in children)
		{
			child.parent = null;
			Destroy(child.gameObject);
		}
	}

	private Transform FindFreeActionSlot()
	{
		foreach (Transform slot in actionGrid.transform)
		{
			if (!slot.Find("Owned").gameObject.activeSelf)
			{
				return slot;
			}
		}
		return null;
	}

	public void OnClickTab(GameObject tab)
	{
		if (!IsExpanded() || slotDragging)
		{
			return;
		}
		tabIndex = int.Parse(tab.transform.parent.parent.name);
		RefreshView();
	}

	public void OnClickDweller(GameObject slot)
	{
		if (!IsExpanded())
		{
			return;
		}
		Dweller dwellerRef = BlueprintStorage.Instance.Tables.Dweller[int.Parse(slot.name)];
		DwellerDetailWidget detail = ManagerBase<WidgetManager>.Instance.ShowWidget("Dweller Detail Widget") as DwellerDetailWidget;
		detail.dwellerRef = dwellerRef;
		detail.myDwellerData = ManagerBase<DataManager>.Instance.GetMyTown().Dwellers.Find(a => a.GroupID == dwellerRef.GroupID);
	}

	public void OnClickActionSlot(GameObject slot)
	{
		if (!IsExpanded() || slotDragging)
		{
			return;
		}
		DwellerData dweller = ManagerBase<DataManager>.Instance.GetMyTown().Dwellers.FindAll(a => a.ActionState == QuavaRix.DwellerActionState.Running)[int.Parse(slot.name)];
		NetworkHelper.SendDwellerActionStop(dweller.GroupID, dweller.DwellerRef.ID, null, true);
	}

	public void OnClickAddActionSlot()
	{
		if (IsExpanded())
		{
			NetworkHelper.SendDwellerActionCapacityIncrease();
		}
	}

	public void OnDragStartActionSlot()
	{
		slotDragging = true;
	}

	public void OnDragReleaseActionSlot()
	{
		slotDragging = false;
	}

	/// <summary>
	/// Marks the slot the dragged resident would take.
	/// </summary>
	public void ShowPossibleActionSlot(GameObject source)
	{
		Transform slot = FindFreeActionSlot();
		if (slot != null)
		{
			slot.Find("Possible").gameObject.SetActive(true);
		}
	}

	public void HidePossibleActionSlot()
	{
		foreach (Transform slot in actionGrid.transform)
		{
			slot.Find("Possible").gameObject.SetActive(false);
		}
	}

	public void RunDwellerActionSlot(GameObject source)
	{
		if (FindFreeActionSlot() == null)
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "Dweller_Action_Full");
			return;
		}
		DwellerData dweller = source.GetComponent<DwellerActionWaitSlot>().dweller;
		NetworkHelper.SendDwellerActionRun(dweller.GroupID, dweller.DwellerRef.ID, GOAction.New(gameObject).OnLive(RefreshView));
	}

	public void OnClickClose()
	{
		if (!IsExpanded() || slotDragging)
		{
			return;
		}
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
