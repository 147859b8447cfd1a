/*
 * Wraps one placed facility's data as a grid object that occupies building cells. The constructor
 * derives its identity, grid position, direction and footprint from that data, and loading spawns
 * its model and adds touch and action-selection components to it.
 */
using QuavaRix.Blueprint;

/// <summary>
/// A facility (a cart, a stand ...) on the field.
/// </summary>
public class FacilityController : OutdoorGridObjectController
{
	FacilityData data;

	public FacilityController(FacilityData data)
	{
		instanceID = new InstanceID(IdentifierType.Facility, data.FacilityID);
		this.data = data;
		pData = new PosLogicData(true, data.GridPos, data.Direction);
		// Footprint size and pivot come from the facility's blueprint record rather than from the
		// instance data.
		pData.SetSizeOffset(data.FacilityRef.Area, data.FacilityRef.PivotOffset);
	}

	protected override GridOccupants Occupant
	{
		get { return GridOccupants.Building; }
	}

	public FacilityData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.FieldDeco, data.FacilityRef.BundleNumber, data.FacilityRef.Exterior, data.FacilityRef.ID);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
		GOHelper.GetComponent<FacilityActionSelect>(physicalObject.gameObject);
	}
}
