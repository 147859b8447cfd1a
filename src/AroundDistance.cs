/// <summary>
/// Holds two fixed around-range constants, one for characters and one for items.
/// </summary>
static public class AroundDistance
{
    public const float Character        = 2f;
    public const float ItemOnInventoryFull = 1f;
}
