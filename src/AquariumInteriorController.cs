/// <summary>
/// The aquarium's room, where the caught fish swim in their tanks.
/// </summary>
public class AquariumInteriorController : InteriorController
{
	AquariumInteriorData data;

	public AquariumInteriorController(AquariumInteriorData data)
		: base(data.InteriorID, data.BuildingInteriorRef.BundleNumber, data.BuildingInteriorRef.Exterior + InteriorSuffix)
	{
		this.data = data;
	}

	public AquariumInteriorData GetData()
	{
		return data;
	}
}
