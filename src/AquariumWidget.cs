/*
 * Popup listing the aquarium's fish split by habitat. Each refresh rebuilds the sea and river
 * lists from the building's interior data, updates both tabs with count over tank capacity, then
 * destroys and recreates slot objects in the active habitat's grid. Sell clicks from a slot arrive
 * with the slot object, whose name holds the fish number, and open the release view for that fish.
 * Tab clicks redraw only when the habitat actually changes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using QuavaRix;
using FishHabitat = QuavaRix.Blueprint.FishHabitat;

public class AquariumWidget : PopupBaseType1
{
	public Transform expandView;
	public GameObject slotPrefab;
	public FishHabitat activeHabitat;
	private AquariumInteriorData interiorData;
	private List<Fish> seaFishes = new List<Fish>();
	private List<Fish> riverFishes = new List<Fish>();

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		UpdateDataSource();
		UpdateTab(activeHabitat);
		UpdateView();
	}

	private void UpdateDataSource()
	{
		seaFishes.Clear();
		riverFishes.Clear();
		interiorData = ManagerBase<DataManager>.Instance.GetBuilding<AquariumData>().InteriorData;

		// With no fish list both lists stay empty, but interiorData is already set, which
		// UpdateTab and UpdateView read.
		if (interiorData.FishList == null)
		{
			return;
		}
		for (int k = 0; k < interiorData.FishList.Count; k++)
		{
			Fish item = interiorData.FishList[k];
			// Fish with any other habitat value go into neither list.
			if (item.Habitat == FishHabitat.Sea)
			{
				seaFishes.Add(item);
			}
			else if (item.Habitat == FishHabitat.River)
			{
				riverFishes.Add(item);
			}
		}
	}

	private void UpdateTab(FishHabitat habitat)
	{
		activeHabitat = habitat;
		Transform tabs = transform.Find("Child/Tabs");
		Transform tabSea = tabs.Find("Sea");
		tabSea.Find("Active").gameObject.SetActive(habitat == FishHabitat.Sea);
		tabSea.Find("Inactive").gameObject.SetActive(habitat != FishHabitat.Sea);
		// Shows count over capacity, e.g. "3/5" for three sea fish and five sea tanks.
		string str = string.Format("{0}/{1}", seaFishes.Count, interiorData.BuildingInteriorRef.SeaFishTank);
		tabSea.Find("Qty").GetComponent<UILabel>().text = str;

		Transform tabRiver = tabs.Find("River");
		tabRiver.Find("Active").gameObject.SetActive(habitat == FishHabitat.River);
		tabRiver.Find("Inactive").gameObject.SetActive(habitat != FishHabitat.River);
		str = string.Format("{0}/{1}", riverFishes.Count, interiorData.BuildingInteriorRef.RiverFishTank);
		tabRiver.Find("Qty").GetComponent<UILabel>().text = str;

		transform.Find("Child/R/Sea").gameObject.SetActive(habitat == FishHabitat.Sea);
		transform.Find("Child/R/River").gameObject.SetActive(habitat == FishHabitat.River);
	}

	private void UpdateView()
	{
		// The grid objects under "Child/R" are named after the habitat enum values, "Sea" and
		// "River".
		UIGrid grid = transform.Find("Child/R/" + activeHabitat).GetComponent<UIGrid>();
		List<Transform> slotList = new List<Transform>();
		// Children are copied out first, then unparented and destroyed, so the loop never walks
		// the hierarchy while changing it; unparenting also keeps Reposition from counting objects
		// whose destruction is deferred to the end of the frame.
		foreach (Transform child in grid.transform)
		{
			slotList.Add(child);
		}
		for (int i = 0; i < slotList.Count; i++)
		{
			slotList[i].parent = null;
			Destroy(slotList[i].gameObject);
			slotList[i] = null;
		}

		UIScrollView scrollView = grid.transform.parent.GetComponent<UIScrollView>();
		List<Fish> fishList = activeHabitat == FishHabitat.Sea ? seaFishes : riverFishes;
		for (int k = 0; k < fishList.Count; k++)
		{
			GameObject slot = NGUITools.AddChild(grid.gameObject, slotPrefab);
			// OnSellFish parses this name back into the fish number, so it must stay a plain
			// integer.
			slot.name = fishList[k].FishNo.ToString();
			slot.GetComponent<AquariumSlot>().UpdateSlot(fishList[k], scrollView, new EventDelegate(this, "OnSellFish"));
			slot.transform.Find("Sea").gameObject.SetActive(activeHabitat == FishHabitat.Sea);
			slot.transform.Find("River").gameObject.SetActive(activeHabitat == FishHabitat.River);
		}
		grid.Reposition();
		transform.Find("Child/NoFish").gameObject.SetActive(fishList.Count == 0);

		string desc = StringUtil.GetUIString("Aqua_Reward_Desc", interiorData.BuildingInteriorRef.CoinLimit.ToNumberString());
		transform.Find("Child/RewardDesc/Label").GetComponent<UILabel>().text = desc;
	}

	public void OnClickSeaTab()
	{
		if (activeHabitat != FishHabitat.Sea)
		{
			UpdateTab(FishHabitat.Sea);
			UpdateView();
		}
	}

	public void OnClickRiverTab()
	{
		if (activeHabitat != FishHabitat.River)
		{
			UpdateTab(FishHabitat.River);
			UpdateView();
		}
	}

	public void RefreshView()
	{
		UpdateDataSource();
		UpdateTab(activeHabitat);
		UpdateView();
	}

	public void OnSellFish(GameObject sender)
	{
		// Clicks are ignored unless the popup is expanded.
		if (!IsExpanded()) return;

		int no = int.Parse(sender.name);
		ShowReleaseFishView(no);
	}

	private void ShowReleaseFishView(int fishNo)
	{
		// The river list is searched first, then the sea list; a number found in neither does
		// nothing.
		Fish fish = riverFishes.Find((Fish obj) => { return obj.FishNo == fishNo; });
		if (fish == null)
		{
			fish = seaFishes.Find((Fish obj) => { return obj.FishNo == fishNo; });
		}
		if (fish != null)
		{
			expandView.GetComponent<AquariumReleaseWidget>().targetFish = fish;
			expandView.GetComponent<AquariumReleaseWidget>().habitat = activeHabitat;
			expandView.GetComponent<AquariumReleaseWidget>().Show();
		}
	}

	public void OnClickClose()
	{
		if (!IsExpanded()) return;
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	private void OnNavigateBack()
	{
		OnClickClose();
	}
}
