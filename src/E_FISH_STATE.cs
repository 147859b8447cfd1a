/// <summary>
/// Fish states; NONE is 0 and the rest follow implicitly, ending with CATCHED at 9.
/// </summary>
public enum E_FISH_STATE
{
    NONE = 0,
    DEACTIVE,
    APPEAR,
    RUN,
    RUN_TO_TURN_POINT,
    RUN_AROUND,
    BITE,
    SHAKE,
    DISAPPEAR,
    CATCHED
}
