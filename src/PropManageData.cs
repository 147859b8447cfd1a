using System.Collections.Generic;
using QuavaRix;

/// <summary>
/// The props the player may put in the field, by kind and ref: how many the player has
/// (Possible) and how many stand in the field. Field decorations are kept in stock, so more may
/// be owned than placed; other props are bought as they are placed. A decoration whose stock grew
/// since the last refresh counts as new.
/// </summary>
public class PropManageData
{
	class PropCount
	{
		public int possible;
		public int inField;
		public bool isNew;
	}

	readonly Dictionary<IdentifierType, Dictionary<int, PropCount>> props = new Dictionary<IdentifierType, Dictionary<int, PropCount>>();

	PropCount Get(IdentifierType type, int refID)
	{
		Dictionary<int, PropCount> byRef;
		if (!props.TryGetValue(type, out byRef))
		{
			byRef = new Dictionary<int, PropCount>();
			props[type] = byRef;
		}
		PropCount count;
		if (!byRef.TryGetValue(refID, out count))
		{
			count = new PropCount();
			byRef[refID] = count;
		}
		return count;
	}

	void AddPlaced(IdentifierType type, int refID)
	{
		PropCount count = Get(type, refID);
		count.inField++;
		count.possible++;
	}

	/// <summary>
	/// Counts again from the town's field objects and my decoration stock.
	/// </summary>
	public void RefreshDataList()
	{
		Dictionary<int, int> oldStock = new Dictionary<int, int>();
		Dictionary<int, PropCount> decos;
		if (props.TryGetValue(IdentifierType.FieldDeco, out decos))
		{
			foreach (var item in decos)
				oldStock[item.Key] = item.Value.possible;
		}
		props.Clear();

		DataManager dataManager = ManagerBase<DataManager>.Instance;
		foreach (FarmData farm in dataManager.GetFarms().Values)
			AddPlaced(IdentifierType.Farm, farm.FarmRef.ID);
		// A field may stand for each OpenLevel row of its ref that the avatar's level reaches.
		foreach (int farmRef in BlueprintStorage.Instance.Tables.Farm.Records.Keys)
		{
			PropCount count = Get(IdentifierType.Farm, farmRef);
			count.possible = System.Math.Max(count.possible, BlueprintStorage.Instance.GetFarmOpenValue(farmRef).FindAll(a => a.level <= dataManager.GetMyAvatar().Level).Count);
		}
		foreach (TreeData tree in dataManager.GetTrees().Values)
			AddPlaced(IdentifierType.Tree, tree.TreeRef.ID);
		foreach (RanchData ranch in dataManager.GetRanches().Values)
			AddPlaced(IdentifierType.Ranch, ranch.RanchRef.ID);
		foreach (FactoryData factory in dataManager.GetFactoryList().Values)
			AddPlaced(IdentifierType.Factory, factory.FactoryRef.ID);
		foreach (FacilityData facility in dataManager.GetFacilityList().Values)
			AddPlaced(IdentifierType.Facility, facility.FacilityRef.ID);
		foreach (ArtifactData deco in dataManager.GetFieldDecos().Values)
			AddPlaced(IdentifierType.FieldDeco, deco.ArtifactRef.ID);

		ArtifactInfo stock = dataManager.GetMyAvatar().ArtifactInfo;
		if (stock != null && stock.ArtifactItemList != null)
		{
			foreach (ArtifactItem item in stock.ArtifactItemList)
			{
				PropCount count = Get(IdentifierType.FieldDeco, item.ArtifactRef);
				count.possible += item.ItemCount;
				int old;
				count.isNew = oldStock.Count > 0 && (!oldStock.TryGetValue(item.ArtifactRef, out old) || count.possible > old);
			}
		}
	}

	public int PossibleCount(IdentifierType type)
	{
		int total = 0;
		Dictionary<int, PropCount> byRef;
		if (props.TryGetValue(type, out byRef))
		{
			foreach (PropCount count in byRef.Values)
				total += count.possible;
		}
		return total;
	}

	public int PossibleCount(IdentifierType type, int refID)
	{
		return Get(type, refID).possible;
	}

	public int InFieldCount(IdentifierType type, int refID)
	{
		return Get(type, refID).inField;
	}

	public int GetAllNewCount()
	{
		int total = 0;
		foreach (Dictionary<int, PropCount> byRef in props.Values)
		{
			foreach (PropCount count in byRef.Values)
			{
				if (count.isNew)
					total++;
			}
		}
		return total;
	}

	public void RemoveFarm(int farmRefID)
	{
		Remove(IdentifierType.Farm, farmRefID);
	}

	public void RemoveTree(QuavaRix.Blueprint.Tree treeRef)
	{
		Remove(IdentifierType.Tree, treeRef.ID);
	}

	void Remove(IdentifierType type, int refID)
	{
		PropCount count = Get(type, refID);
		if (count.inField > 0)
			count.inField--;
		if (count.possible > 0)
			count.possible--;
	}
}
