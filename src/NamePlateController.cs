using QuavaRix.Blueprint;

/// <summary>
/// A name plate on the field; its text (the data's NamePlateDesc) is edited in NamePlateWidget.
/// </summary>
public class NamePlateController : OutdoorGridObjectController
{
	NamePlateData data;

	public NamePlateController(NamePlateData data)
	{
		instanceID = new InstanceID(IdentifierType.NamePlate, data.FieldDecoID);
		this.data = data;
		pData = new PosLogicData(data.IsOutdoor, data.GridPos, data.Direction);
		pData.SetSizeOffset(data.ArtifactRef.Area, data.ArtifactRef.PivotOffset);
		Spawn();
	}

	public NamePlateData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.FieldDeco, data.ArtifactRef.BundleNumber, data.ArtifactRef.Exterior, data.ArtifactRef.ID);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
		GOHelper.GetComponent<NamePlateActionSelect>(physicalObject.gameObject);
	}
}
