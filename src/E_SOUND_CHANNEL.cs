/// <summary>
/// Sound channels: BGM at 0, then AMBIENCE and UI.
/// </summary>
public enum E_SOUND_CHANNEL
{
    BGM = 0,
    AMBIENCE,
    UI,
}
