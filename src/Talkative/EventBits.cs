namespace Talkative
{
    /// <summary>
    /// What a character can perceive around it. Size is the bit after the last one.
    /// </summary>
    [System.Flags]
    public enum EventBits
    {
        None = 0,
        Speak = 1 << 0,
        Greet = 1 << 1,
        Emotion = 1 << 2,
        Approach = 1 << 3,
        Leave = 1 << 4,
        Size = 1 << 5,
    }
}
