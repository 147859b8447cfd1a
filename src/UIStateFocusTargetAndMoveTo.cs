using UnityEngine;

/// <summary>
/// Brings the player to a target: the camera focuses on it first (WaitForFocus), then the player
/// walks to within the distance of it (MoveTo), and onArrive gets the target once there, or null
/// when the walk was cancelled or the target is gone. The world takes no touch meanwhile.
/// </summary>
public class UIStateFocusTargetAndMoveTo : UIStateBase
{
	public enum State
	{
		WaitForFocus,
		MoveTo,
		Arrived,
	}

	private readonly Transform target;
	private readonly float distance;
	private readonly Core.Action<Transform> onArrive;
	private State state;

	public UIStateFocusTargetAndMoveTo(Transform target, float distance, Core.Action<Transform> onArrive, State state = State.WaitForFocus)
		: base(UIState.FocusTargetAndMoveTo)
	{
		this.target = target;
		this.distance = distance;
		this.onArrive = onArrive;
		this.state = state;
	}

	public override void Enter()
	{
		base.Enter();
		ManagerBase<UIManager>.Instance.DeselectObject();
		if (this.target == null)
		{
			this.Finish(null);
			return;
		}
		GameManager.Scene.CameraController.SetLookAtTarget(this.target);
		if (this.state == State.MoveTo)
		{
			this.StartMove();
		}
	}

	public override void Update()
	{
		if (this.state != State.WaitForFocus)
		{
			return;
		}
		if (this.target == null)
		{
			this.Finish(null);
		}
		else if (GameManager.Scene.CameraController.isIdle)
		{
			this.StartMove();
		}
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		return InputResult.Override;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		return InputResult.Override;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		return InputResult.Override;
	}

	private void StartMove()
	{
		this.state = State.MoveTo;
		PlayerCharacter player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		GameObject hostage = GetUIStateHostage();
		player.MoveTo(this.target.position, this.distance,
			() => this.OnMoveEnd(hostage, this.target),
			() => this.OnMoveEnd(hostage, null));
	}

	/// <summary>
	/// The walk ended; a state already left (its hostage gone) does nothing.
	/// </summary>
	private void OnMoveEnd(GameObject hostage, Transform arrivedAt)
	{
		if (hostage == null || this.state != State.MoveTo)
		{
			return;
		}
		this.Finish(arrivedAt);
	}

	private void Finish(Transform arrivedAt)
	{
		this.state = State.Arrived;
		if (this.onArrive != null)
		{
			this.onArrive(arrivedAt);
		}
	}
}
