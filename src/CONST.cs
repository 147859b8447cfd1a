/// <summary>
/// Names shared between the game's objects.
/// </summary>
public static class CONST
{
	public static class MESSAGES
	{
		public const string INTERPLAY_RESET = "InterplayReset";
	}
}
