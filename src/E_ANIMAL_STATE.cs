/// <summary>
/// Animal states, with NONE at 0 and the rest numbered implicitly in order.
/// </summary>
public enum E_ANIMAL_STATE
{
	NONE = 0,
	IDLE,
	GUARD,
	WALK,
	RUN,
	DISAPPEAR,
    KICKSUCCESS
}
