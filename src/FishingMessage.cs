/// <summary>
/// The messages that FishingMessageWidget can show; each has a child named "MSG_" plus its name.
/// </summary>
public enum FishingMessage
{
	LevelUp,
	AquariumFull,
}
