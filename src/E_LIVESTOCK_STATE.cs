/// <summary>
/// Livestock states numbered from NONE at 0 to HARVEST at 6.
/// </summary>
public enum E_LIVESTOCK_STATE
{
	NONE = 0,
	IDLE,
	WALK,
	RUN,
	HUNGRY,
	PRODUCED,
    HARVEST
}
