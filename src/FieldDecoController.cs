using QuavaRix.Blueprint;

/// <summary>
/// A field decoration (an artifact that is not a floor tile, fence or waterway) on the field.
/// </summary>
public class FieldDecoController : OutdoorGridObjectController
{
	ArtifactData data;

	public FieldDecoController(ArtifactData data)
	{
		instanceID = new InstanceID(IdentifierType.FieldDeco, data.FieldDecoID);
		this.data = data;
		pData = new PosLogicData(data.IsOutdoor, data.GridPos, data.Direction);
		pData.SetSizeOffset(data.ArtifactRef.Area, data.ArtifactRef.PivotOffset);
		Spawn();
	}

	public ArtifactData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.FieldDeco, data.ArtifactRef.BundleNumber, data.ArtifactRef.Exterior, data.ArtifactRef.ID);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
	}
}
