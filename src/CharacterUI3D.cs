/// <summary>
/// Lists the three 3D cue kinds that can appear over a character.
/// </summary>
public enum CharacterUI3D
{
    ActionCue,
    QuestCue,
    RewardCue,
}
