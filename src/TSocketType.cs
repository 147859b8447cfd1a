/// <summary>
/// The two server connections: the dispatch server (DS) and the town server (TS). The value
/// indexes NetworkManager's client slots.
/// </summary>
public enum TSocketType
{
    DS = 0,
    TS = 1,
}
