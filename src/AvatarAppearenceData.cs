/// <summary>
/// Avatar form of CharacterAppearenceData; it adds no state or behavior of its own.
/// </summary>
public class AvatarAppearenceData : CharacterAppearenceData
{
    public AvatarAppearenceData() : base()
    {
    }
}
