/// <summary>
/// The fish swimming in the aquarium's tanks. The game's code registers it with the indoor managers and
/// calls nothing else on it yet.
/// </summary>
public class AquaFishManager : ManagerBase<AquaFishManager>
{
}
