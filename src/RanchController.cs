using QuavaRix.Blueprint;

/// <summary>
/// A fenced ranch on the field; its livestock stand inside it (LivestockManager).
/// </summary>
public class RanchController : OutdoorGridObjectController
{
	RanchData data;

	public RanchController(RanchData data)
	{
		instanceID = new InstanceID(IdentifierType.Ranch, data.RanchID);
		this.data = data;
		pData = new PosLogicData(true, data.GridPos, data.Direction);
		pData.SetSizeOffset(data.RanchRef.Area, data.RanchRef.PivotOffset);
	}

	protected override GridOccupants Occupant
	{
		get { return GridOccupants.Ranch; }
	}

	public RanchData GetData()
	{
		return data;
	}

	/// <summary>
	/// Spawns the ranch when its model is not there yet.
	/// </summary>
	public void EnsureModelLoaded()
	{
		if (!Loaded)
		{
			Spawn();
		}
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.FieldDeco, data.RanchRef.BundleNumber, data.RanchRef.Exterior, data.RanchRef.ID);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
		GOHelper.GetComponent<RanchActionFeed>(physicalObject.gameObject);
		GOHelper.GetComponent<RanchActionGather>(physicalObject.gameObject);
		GOHelper.GetComponent<RanchActionSelect>(physicalObject.gameObject);
	}
}
