/// <summary>
/// Creature states, with only NONE at 0 and UNNAMED at 1.
/// </summary>
public enum E_CREATURE_STATE
{
	NONE = 0,
	UNNAMED = 1
}
