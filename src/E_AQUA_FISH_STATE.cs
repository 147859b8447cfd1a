/// <summary>
/// Aquarium fish states; NONE is 0 and later members count up from there.
/// </summary>
public enum E_AQUA_FISH_STATE
{
    NONE = 0,
    IDLE,
    RUN,
    APPEAR,
    DISAPPEAR
}
