namespace Reactive
{
    /// <summary>
    /// Kinds of place an agent can be sent to, spawned at or turned towards.
    /// </summary>
    public enum Targets
    {
        Pos,
        Grid,
        SpawnPoint,
        Waypoint,
        Player,
        Npc,
        Object,
        Building,
        Room,
        Door,
    }
}
