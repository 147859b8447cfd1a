/// <summary>
/// A warp to another town made to open its road shop; the town opens the road shop widget once it
/// is configured.
/// </summary>
public class WarpToOpenRoadShop : WarpContext
{
}
