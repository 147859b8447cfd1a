using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// A building on the field (house, shop, aquarium, laboratory, craft shop ...): its exterior model
/// on its cells. RefID is the building's table record. Entering a building unloads the town, so
/// leaving it calls EnsureModelLoaded to bring the exterior back.
/// </summary>
public class BuildingController : OutdoorGridObjectController
{
	BuildingData buildingData;
	int bundleNumber;
	string exterior;

	protected BuildingController(BuildingData data, int refID, int bundleNumber, string exterior, GrSize area, Vector2f pivotOffset)
	{
		instanceID = data.ID;
		buildingData = data;
		RefID = refID;
		this.bundleNumber = bundleNumber;
		this.exterior = exterior;
		pData = new PosLogicData(true, data.GridPos, data.Direction);
		pData.SetSizeOffset(area, pivotOffset);
	}

	public int RefID { get; private set; }

	protected override GridOccupants Occupant
	{
		get { return GridOccupants.Building; }
	}

	public BuildingData GetData()
	{
		return buildingData;
	}

	public void EnsureModelLoaded()
	{
		if (!Loaded)
		{
			Spawn();
		}
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.BuildingExterior, bundleNumber, exterior, RefID);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
	}

	/// <summary>
	/// Shows or hides the exclamation cue over the building.
	/// </summary>
	protected void SetActionMark(bool show)
	{
		if (physicalObject == null)
		{
			return;
		}
		WidgetHolder holder = GOHelper.GetComponent<WidgetHolder>(physicalObject.gameObject);
		if (show)
		{
			holder.SpawnActionCue();
		}
		else
		{
			holder.Despawn(UI3D.ActionCue);
		}
	}
}
