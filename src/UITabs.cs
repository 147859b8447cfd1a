/// <summary>
/// The tabbed screens whose last open tab UIManager remembers (SetTabIndex, GetTabIndex).
/// </summary>
public enum UITabs
{
	Props,
	FieldProps,
	Social,
	Storage,
	Chat,
}
