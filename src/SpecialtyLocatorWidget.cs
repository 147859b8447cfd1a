/// <summary>
/// Edge-of-screen arrow toward the specialty maker, as the raft's locator points at the raft; a
/// touch turns the camera to it.
/// </summary>
public class SpecialtyLocatorWidget : RaftLocatorWidget
{
}
