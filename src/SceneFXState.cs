/// <summary>
/// Where the scene-change fade stands; UISceneTransition sets it on WidgetManager.
/// </summary>
public enum SceneFXState
{
	None = 0,
	Play,
	Finish,
}
