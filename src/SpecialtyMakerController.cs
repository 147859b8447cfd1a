/*
 * Builds the field controller for one specialty maker from its data. The maker is a building that
 * takes the area and pivot of its blueprint, is spawned during construction, and is loaded as a
 * field object with TraitTouchable and SpecialtyMakerActionSelect on it.
 */
using QuavaRix.Blueprint;

/// <summary>
/// A specialty maker (a workshop making the town's specialty) on the field.
/// </summary>
public class SpecialtyMakerController : OutdoorGridObjectController
{
	SpecialtyMakerData data;

	public SpecialtyMakerController(SpecialtyMakerData data)
	{
		instanceID = new InstanceID(IdentifierType.SpecialtyMaker, data.SpecialtyMakerID);
		this.data = data;
		// Spawn is called only after the instance id, the position data and the blueprint size
		// have been set.
		pData = new PosLogicData(true, data.GridPos, data.Direction);
		pData.SetSizeOffset(data.SpecialtyMakerRef.Area, data.SpecialtyMakerRef.PivotOffset);
		Spawn();
	}

	protected override GridOccupants Occupant
	{
		get { return GridOccupants.Building; }
	}

	public SpecialtyMakerData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.FieldDeco, data.SpecialtyMakerRef.BundleNumber, data.SpecialtyMakerRef.Exterior, data.SpecialtyMakerRef.ID);
		// These run after LoadObject because they work on the game object it produced.
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
		GOHelper.GetComponent<SpecialtyMakerActionSelect>(physicalObject.gameObject);
	}
}
