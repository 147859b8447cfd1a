/// <summary>
/// The show or hide request that a WidgetBase carries out on its next Update.
/// </summary>
public enum WidgetAction
{
	None,
	Show,
	Hide,
	PendingHide,
}
