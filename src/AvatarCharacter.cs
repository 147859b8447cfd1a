/// <summary>
/// The character of an avatar: the player's own or a visitor's.
/// </summary>
public class AvatarCharacter : CharacterBase
{
	public AvatarData avatarData;
}
