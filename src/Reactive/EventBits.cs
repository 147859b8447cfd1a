namespace Reactive
{
    /// <summary>
    /// Events an agent state can wait for; a state's WaitEventMask ORs the ones that wake it.
    /// </summary>
    [System.Flags]
    public enum EventBits
    {
        None = 0,
        Arrived = 1 << 0,
        Talked = 1 << 1,
        Touched = 1 << 2,
        PlayerNear = 1 << 3,
        TimeOut = 1 << 4,
    }
}
