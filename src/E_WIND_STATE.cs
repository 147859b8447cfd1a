/// <summary>
/// Wind has two states: Idle at 0 and Blow at 1.
/// </summary>
public enum E_WIND_STATE
{
	Idle = 0,
	Blow
}
