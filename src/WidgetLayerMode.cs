/// <summary>
/// None: the widget opens over the others. SingleLayerStackable: one such widget shows at a time;
/// opening one hides the one under it, which comes back when the top one closes.
/// </summary>
public enum WidgetLayerMode
{
	None,
	SingleLayerStackable,
}
