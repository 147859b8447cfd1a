/// <summary>
/// Panel kinds; Undefined, the only member, has the value zero.
/// </summary>
public enum PanelType
{
	Undefined,
}
