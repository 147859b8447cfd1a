/// <summary>
/// How a route is sent to the peers of a P2P group.
/// </summary>
public enum P2POption
{
    ReliableSend,
    UnreliableSend,
}
