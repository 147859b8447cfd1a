/// <summary>
/// The kinds of 3D cue that a WidgetHolder shows over its object.
/// </summary>
public enum UI3D
{
	ActionCue,
	QuestCue,
}
