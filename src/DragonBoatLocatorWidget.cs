/// <summary>
/// Edge-of-screen arrow toward the dragon boat's delivery pot, as the raft's locator points at
/// the raft; a touch turns the camera to it.
/// </summary>
public class DragonBoatLocatorWidget : RaftLocatorWidget
{
}
