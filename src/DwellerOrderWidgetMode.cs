/// <summary>
/// Three widget modes with explicit values 0 to 2.
/// </summary>
public enum DwellerOrderWidgetMode
{
    REWARDMODE = 0,
    ORDERMODE = 1,
    NONEDWELLERMODE = 2
}
