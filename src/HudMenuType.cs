/// <summary>
/// The HUD's expandable menus.
/// </summary>
public enum HudMenuType
{
	MenuBar,
	Deco,
	FieldDeco,
	HomeDeco,
}
