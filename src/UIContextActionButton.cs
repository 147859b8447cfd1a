/// <summary>
/// What an action button of the target action menu shows beside its icon; the kinds of buttons
/// that show more than the icon derive from it.
/// </summary>
public class UIContextActionButton
{
}
