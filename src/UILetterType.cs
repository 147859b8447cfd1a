/// <summary>
/// What the player drops in a resident's town: a letter, a package or a rose (posy).
/// </summary>
public enum UILetterType
{
	Letter,
	Package,
	Posy,
}
