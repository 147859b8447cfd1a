/// <summary>
/// Wild fish states, from NONE at 0 through DISAPPEAR at 4.
/// </summary>
public enum E_WILD_FISH_STATE
{
    NONE = 0,
    IDLE,
    RUN,
    APPEAR,
    DISAPPEAR
}
