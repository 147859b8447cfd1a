using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// The outdoor build menu: a reused grid of PropSelectSlot cells for the open tab ("Child/Tabs/1"
/// to "5": farms and trees, ranches and livestock, factories, the specialty makers held, the
/// laboratory and the craft shop, facilities and aquariums, field decorations; the buttons are
/// "Tabs/N/Off/Back"). A slot is dragged out onto the field to place its item.
/// </summary>
public class PropSelectWidget : PopupBaseSlideV
{
	private const int TabCount = 5;

	public UIReuseGrid uiGrid;

	private int tabIndex = 1;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		SetTab(tabIndex);
	}

	private void SetTab(int index)
	{
		tabIndex = index;
		for (int i = 1; i <= TabCount; i++)
		{
			viewTransform.Find("Tabs/" + i + "/On").gameObject.SetActive(i == index);
			viewTransform.Find("Tabs/" + i + "/Off").gameObject.SetActive(i != index);
		}

		List<PropInfoData> props = CollectProps(index);
		props.Sort((a, b) => a.sortKey.CompareTo(b.sortKey));

		uiGrid.ClearItem(false);
		for (int i = 0; i < props.Count; i++)
		{
			uiGrid.AddItem(new PropCellData(i, props[i]), false);
		}
		uiGrid.UpdateAll();
		uiGrid.ResetPosition();
	}

	private List<PropInfoData> CollectProps(int tab)
	{
		List<PropInfoData> props = new List<PropInfoData>();
		Tables tables = BlueprintStorage.Instance.Tables;
		switch (tab)
		{
			case 1:
				Add(props, IdentifierType.Farm, tables.Farm.Records.Keys);
				Add(props, IdentifierType.Tree, tables.Tree.Records.Keys);
				break;
			case 2:
				Add(props, IdentifierType.Ranch, tables.Ranch.Records.Keys);
				Add(props, IdentifierType.Livestock, tables.Livestock.Records.Keys);
				break;
			case 3:
				Add(props, IdentifierType.Factory, tables.Factory.Records.Keys);
				// Specialty makers are won (prop store, theme draw), not bought here: those held.
				Add(props, IdentifierType.SpecialtyMaker, new List<int>(tables.Specialty.Records.Keys).FindAll(a => ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedSpecialtyMakerCount(a) > 0));
				Add(props, IdentifierType.Laboratory, tables.Laboratory.Records.Keys);
				Add(props, IdentifierType.CraftShop, tables.CraftShop.Records.Keys);
				break;
			case 4:
				Add(props, IdentifierType.Facility, tables.Facility.Records.Keys);
				// A grade above the first is reached by the upgrade (BuildingUpgradeWidget), not built.
				Add(props, IdentifierType.Aquarium, tables.Aquarium.Records.Values.Where(a => a.Grade == 1).Select(a => a.ID));
				break;
			default:
				Add(props, IdentifierType.FieldDeco, tables.Artifact.Records.Keys);
				break;
		}
		return props;
	}

	private void Add(List<PropInfoData> props, IdentifierType idType, IEnumerable<int> refIds)
	{
		foreach (int refId in refIds)
		{
			PropInfoData info = new PropInfoData();
			info.idType = idType;
			info.refId = refId;
			info.sortKey = (int)idType * 100000 + refId;
			if (idType == IdentifierType.FieldDeco)
			{
				info.possibleCount = ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount(refId);
			}
			else if (idType == IdentifierType.Ranch || idType == IdentifierType.Factory)
			{
				// One more opens at each OpenLevel row that the avatar's level reaches; the slot's
				// price is the next row's.
				List<BlueprintStorage.OpenLevelLimit> open = idType == IdentifierType.Ranch ? BlueprintStorage.Instance.GetRanchOpenValue(refId) : BlueprintStorage.Instance.GetFactoryOpenValue(refId);
				int level = ManagerBase<DataManager>.Instance.GetMyAvatar().Level;
				info.possibleCount = open.FindAll(a => a.level <= level).Count;
				info.inFieldCount = idType == IdentifierType.Ranch
					? ManagerBase<DataManager>.Instance.GetRanches().Values.Count(a => a.RanchRef.ID == refId)
					: ManagerBase<DataManager>.Instance.GetFactoryList().Values.Count(a => a.FactoryRef.ID == refId);
			}
			else if (idType == IdentifierType.Laboratory || idType == IdentifierType.CraftShop)
			{
				// A town has one of each (TownBag.Laboratory, TownBag.CraftShop).
				info.possibleCount = 1;
				info.inFieldCount = idType == IdentifierType.Laboratory ? ManagerBase<DataManager>.Instance.ExistLaboratory(refId) : ManagerBase<DataManager>.Instance.ExistCraftShop(refId);
			}
			else if (idType == IdentifierType.Aquarium)
			{
				// A town has one aquarium (TownBag.Aquarium), of any grade of its group.
				info.possibleCount = 1;
				info.inFieldCount = ManagerBase<DataManager>.Instance.ExistAquarium(BlueprintStorage.Instance.Tables.Aquarium[refId].GroupID);
			}
			props.Add(info);
		}
	}

	/// <summary>
	/// The shown cell of the item, or null while it is scrolled out of the reused cells.
	/// </summary>
	public GameObject FindSlot(int refId)
	{
		foreach (UIReuseScrollViewCell cell in uiGrid.ViewCells)
		{
			PropCellData data = uiGrid.GetItem(cell.CellDataIndex) as PropCellData;
			if (cell.gameObject.activeSelf && data != null && data.Data.refId == refId)
			{
				return cell.gameObject;
			}
		}
		return null;
	}

	public void OnClickTab(GameObject tab)
	{
		if (!IsExpanded())
		{
			return;
		}
		SetTab(int.Parse(tab.transform.parent.parent.name));
	}

	public void OnClickClose()
	{
		if (!IsExpanded())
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
