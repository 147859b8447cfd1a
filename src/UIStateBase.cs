using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One mode of the town interface. UIManager enters and leaves it, runs its Update every frame,
/// hands it the touches it gets from InputManager and the world events. The hostage object lives
/// from Enter to Leave: callbacks bound to it (GOAction.New(GetUIStateHostage())) are dropped once
/// the state is left.
/// </summary>
public class UIStateBase : InputListener
{
	private readonly UIState state;

	private GameObject hostage;

	/// <summary>
	/// World objects whose touches drag the state's target instead of moving the camera.
	/// </summary>
	protected List<Transform> touchExcludes = new List<Transform>();

	protected Vector3 lastTargetDragPos;

	public UIStateBase(UIState state)
	{
		this.state = state;
	}

	public UIState GetState()
	{
		return this.state;
	}

	/// <summary>
	/// Camera zoom the state asks for on Enter; zero or less keeps the zoom as it is.
	/// </summary>
	public virtual float zoomRate
	{
		get
		{
			return 0f;
		}
	}

	public virtual void Enter()
	{
		this.hostage = new GameObject("UIState " + this.state);
		if (this.zoomRate > 0f && GameManager.Scene != null && GameManager.Scene.CameraController != null)
		{
			GameManager.Scene.CameraController.SetZoomRate(this.zoomRate);
		}
	}

	public virtual void Leave()
	{
		if (this.hostage != null)
		{
			Object.Destroy(this.hostage);
			this.hostage = null;
		}
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// True when the state sets the camera itself, so leaving it must put the default camera back.
	/// </summary>
	public virtual bool HasCameraStateControl()
	{
		return false;
	}

	public virtual bool OnMessage(EventBase msg)
	{
		return false;
	}

	public virtual bool OnTouchDirect(RaycastHit hitInfo)
	{
		return false;
	}

	public virtual InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		return InputResult.Fallback;
	}

	public virtual InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		return InputResult.Fallback;
	}

	public virtual InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		return InputResult.Fallback;
	}

	public virtual InputResult OnZoom(float zoom_rate)
	{
		return InputResult.Fallback;
	}

	public virtual InputResult OnRotate(float delta_angle)
	{
		return InputResult.Fallback;
	}

	protected GameObject GetUIStateHostage()
	{
		return this.hostage;
	}

	/// <summary>
	/// The only object that touches may hit in this state, or null for any.
	/// </summary>
	protected virtual GameObject GetTouchTarget()
	{
		return null;
	}

	protected virtual float GetMaxTouchDistance()
	{
		return 1000f;
	}

	protected virtual int GetTouchLayerMask()
	{
		return ~0;
	}
}
