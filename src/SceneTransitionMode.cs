/// <summary>
/// How UISceneTransition covers a scene change: the plain fade, or a captioned fade while entering
/// or leaving a building (the caption is the UI string named after the mode).
/// </summary>
public enum SceneTransitionMode
{
	Normal,
	Wait_EnterBuilding,
	Wait_LeaveBuilding,
}
