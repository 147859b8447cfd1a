/// <summary>
/// An anchor choice whose only member is Undefined.
/// </summary>
public enum WidgetAnchor
{
	Undefined,
}
