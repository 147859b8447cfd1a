/// <summary>
/// The languages the game is translated to; the name is the language code of the string tables.
/// System follows the device language.
/// </summary>
public enum Language
{
	System,
	en,
	ko,
	ja,
	zh_s,
	zh_t,
	th,
}
