/// <summary>
/// The town's aquarium building. Its actions go in and collect the coins its fish have made.
/// </summary>
public class AquariumController : BuildingController
{
	AquariumData data;

	public AquariumController(AquariumData data)
		: base(data, data.AquariumRef.ID, data.AquariumRef.BundleNumber, data.AquariumRef.Exterior, data.AquariumRef.Area, data.AquariumRef.PivotOffset)
	{
		this.data = data;
	}

	public new AquariumData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		base.OnLoad();
		GOHelper.GetComponent<AquariumActionEnter>(physicalObject.gameObject);
		GOHelper.GetComponent<AquariumActionReward>(physicalObject.gameObject);
		GOHelper.GetComponent<AquariumActionUpgrade>(physicalObject.gameObject);
	}
}
