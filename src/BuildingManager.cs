using System.Collections.Generic;
using QuavaRix.Blueprint;

/// <summary>
/// Owns the building controllers of the loaded town (house, shops, aquarium, laboratory, craft
/// shop ...), keyed by instance id; the id's kind tells the kind of building.
/// </summary>
public class BuildingManager : ManagerBase<BuildingManager>
{
	Dictionary<InstanceID, BuildingController> ctrls = new Dictionary<InstanceID, BuildingController>();

	public override void UnloadTown()
	{
		foreach (BuildingController ctrl in ctrls.Values)
		{
			ctrl.Despawn();
		}
		ctrls.Clear();
	}

	public HouseController CreateController(HouseData data)
	{
		return Add(new HouseController(data));
	}

	public ShopController CreateController(ShopData data)
	{
		return Add(new ShopController(data));
	}

	public AquariumController CreateController(AquariumData data)
	{
		return Add(new AquariumController(data));
	}

	public LaboratoryController CreateController(LaboratoryData data)
	{
		return Add(new LaboratoryController(data));
	}

	public CraftShopController CreateController(CraftShopData data)
	{
		return Add(new CraftShopController(data));
	}

	T Add<T>(T ctrl) where T : BuildingController
	{
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public void DestroyController(InstanceID instanceID)
	{
		BuildingController ctrl = FindController(instanceID);
		if (ctrl != null)
		{
			ctrl.Despawn();
			ctrls.Remove(instanceID);
		}
	}

	public BuildingController FindController(InstanceID instanceID)
	{
		BuildingController ctrl;
		return ctrls.TryGetValue(instanceID, out ctrl) ? ctrl : null;
	}

	/// <summary>
	/// The first placed building of that kind and table record, or null.
	/// </summary>
	public BuildingController FindControllerByRefID(IdentifierType idType, int refID)
	{
		return Find<BuildingController>(ctrl => ctrl.ID.idType == idType && ctrl.RefID == refID);
	}

	public HouseController FindHouseController()
	{
		return Find<HouseController>(ctrl => true);
	}

	public AquariumController FindAquariumController()
	{
		return Find<AquariumController>(ctrl => true);
	}

	public LaboratoryController FindLaboratoryController()
	{
		return Find<LaboratoryController>(ctrl => true);
	}

	public BuildingController FindBeautyShopController()
	{
		return Find<BuildingController>(ctrl => ctrl.ID.idType == IdentifierType.BeautyShop);
	}

	public ShopController FindFurnitureShopController()
	{
		return Find<ShopController>(ctrl => ctrl.ID.idType == IdentifierType.Shop && ctrl.GetData().ShopRef.ShopType == ShopType.FurnitureShop);
	}

	public ShopController FindEquipmentShopController()
	{
		return Find<ShopController>(ctrl => ctrl.ID.idType == IdentifierType.Shop && ctrl.GetData().ShopRef.ShopType == ShopType.EquipmentShop);
	}

	public BuildingController FindSlotBuildingControllerByType(SlotBuildingType type)
	{
		return Find<BuildingController>(ctrl => ctrl.ID.idType == IdentifierType.SlotBuilding && BlueprintStorage.Instance.Tables.SlotBuilding[ctrl.RefID].Type == type);
	}

	/// <summary>
	/// The first placed (id not 0: 0 is a preview being placed) controller of type T that passes
	/// the test; the town's one house has the id 0.
	/// </summary>
	T Find<T>(System.Predicate<T> match) where T : BuildingController
	{
		foreach (BuildingController ctrl in ctrls.Values)
		{
			T typed = ctrl as T;
			if (typed != null && (ctrl.ID.id != 0 || ctrl.ID.idType == IdentifierType.House) && match(typed))
			{
				return typed;
			}
		}
		return null;
	}
}
