/// <summary>
/// Social networks a player can log in with to find friends.
/// </summary>
public enum SNSType
{
	Facebook,
}
