/// <summary>
/// The kind of scene being played, as bits: the town kinds together make Town, and every kind
/// together makes All. Managers are registered for a mask of these and run only while the current
/// scene is in it.
/// </summary>
[System.Flags]
public enum SceneType
{
	None			= 0,
	FrontendMenu	= 1 << 0,
	Download		= 1 << 1,
	Avatar			= 1 << 2,
	/// <summary>In the town scene with neither the outdoor nor an interior loaded.</summary>
	TownIdle		= 1 << 3,
	Outdoor			= 1 << 4,
	Indoor			= 1 << 5,

	Town			= TownIdle | Outdoor | Indoor,
	All				= FrontendMenu | Download | Avatar | Town,
}
