/// <summary>
/// How a character lets go of a held prop: SendSync tells the other players in the town,
/// MandatoryRelease lets go even of a prop the character is using.
/// </summary>
[System.Flags]
public enum ReleasePropOptions
{
	None = 0,
	SendSync = 1 << 0,
	MandatoryRelease = 1 << 1,
}
