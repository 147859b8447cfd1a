using System;

/// <summary>
/// How a GUI view state shows its widget: Default dims the world behind it; NoDim leaves it
/// undimmed; CloseOnTouchBG goes back to the basic state when the background is touched.
/// </summary>
[Flags]
public enum GUIViewOption
{
	Default = 0,
	NoDim = 1,
	CloseOnTouchBG = 2,
}
