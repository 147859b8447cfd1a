/// <summary>
/// The wild fish that swim near the shore. The game's code registers it with the outdoor managers and calls
/// nothing else on it yet.
/// </summary>
public class WildFishManager : ManagerBase<WildFishManager>
{
}
