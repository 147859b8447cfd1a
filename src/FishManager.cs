/// <summary>
/// The fish of the town's waters (pond and sea). The game's code registers it with the outdoor managers and
/// calls nothing else on it yet.
/// </summary>
public class FishManager : ManagerBase<FishManager>
{
}
