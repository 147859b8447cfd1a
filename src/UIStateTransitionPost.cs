/// <summary>
/// The new scene is fading in; the mode stays a transition until the fade's end changes it.
/// </summary>
public class UIStateTransitionPost : UIStateTransition
{
	public override void Enter()
	{
		base.Enter();
		ManagerBase<InputManager>.Instance.SetParams(null, this.GetMaxTouchDistance(), this.GetTouchLayerMask());
	}
}
