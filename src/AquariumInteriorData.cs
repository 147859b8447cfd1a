using System.Collections.Generic;
using QuavaRix;

/// <summary>
/// An aquarium's room: the aquarium grade it belongs to (its tanks), the fish kept in it and
/// the reward they have made.
/// </summary>
public class AquariumInteriorData
{
	public AquariumInteriorData(InstanceID interiorID, QuavaRix.Blueprint.Aquarium buildingInteriorRef)
	{
		InteriorID = interiorID;
		BuildingInteriorRef = buildingInteriorRef;
	}

	public InstanceID InteriorID { get; private set; }
	public QuavaRix.Blueprint.Aquarium BuildingInteriorRef { get; private set; }
	public List<Fish> FishList { get; set; }
	/// <summary>
	/// The fish's reward waiting to be collected; null until the server tells it.
	/// </summary>
	public AquariumChangeFishReward FishReward { get; set; }
}
