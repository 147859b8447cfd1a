/// <summary>
/// The town's laboratory building. The action cue shows while its construction waits to be
/// completed.
/// </summary>
public class LaboratoryController : BuildingController
{
	LaboratoryData data;

	public LaboratoryController(LaboratoryData data)
		: base(data, data.LaboratoryRef.ID, data.LaboratoryRef.BundleNumber, data.LaboratoryRef.Exterior, data.LaboratoryRef.Area, data.LaboratoryRef.PivotOffset)
	{
		this.data = data;
	}

	public new LaboratoryData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		base.OnLoad();
		UpdateActionMark();
	}

	public void UpdateActionMark()
	{
		SetActionMark(data.IsWaitForBuildComplete());
	}
}
