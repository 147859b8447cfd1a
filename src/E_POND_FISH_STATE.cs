/// <summary>
/// Pond fish states, numbered implicitly from NONE = 0 to CATCHED = 10.
/// </summary>
public enum E_POND_FISH_STATE
{
    NONE = 0,
    DEACTIVE,
    APPEAR,
    RUN,
    RUN_AROUND,
    BITE,
    SHAKE,
    RESIST,
    NOT_RESIST,
    DISAPPEAR,
    CATCHED
}
