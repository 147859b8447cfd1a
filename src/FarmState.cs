/// <summary>
/// Growth steps of a mini-game farm slot, from empty to a ripe corn.
/// </summary>
public enum FarmState
{
	Empty,
	Seed,
	Sprout00,
	Sprout01,
	Corn,
}
