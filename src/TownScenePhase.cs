/// <summary>
/// Where the town scene is in its life: Prepare while a town is being configured, Loaded once it
/// plays, Unactivating and Unactivated while it is being left.
/// </summary>
public enum TownScenePhase
{
	None,
	Prepare,
	Loaded,
	Unactivating,
	Unactivated,
}
