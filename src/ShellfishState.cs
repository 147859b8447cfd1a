/// <summary>
/// A shellfish waits Idle until its spawn time comes, then Ready to be spawned on the beach.
/// </summary>
public enum ShellfishState
{
	Idle,
	Ready,
}
