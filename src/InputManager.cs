using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the touch of the current device into touch begin, move and end calls on the listeners,
/// in order, until one of them takes the input (any result but Fallback). A touch that begins
/// hits the nearest object under it within the distance and layers that SetParams set; while a
/// touch target is set, only that object or its children can be hit.
/// </summary>
public class InputManager : ManagerBase<InputManager>, IUpdatable
{
	/// <summary>
	/// The one touch (or mouse) of the device. The engine has no touch screen here, so the host
	/// sets it with Touch.
	/// </summary>
	public class TouchDevice
	{
		public bool pressed;
		public Vector3 position;

		public void Touch(bool pressed, Vector3 position)
		{
			this.pressed = pressed;
			this.position = position;
		}

		public void TouchInputRay(Camera cam, ref Ray ray, ref Vector3 screenPos)
		{
			screenPos = this.position;
			if (cam != null)
			{
				ray = cam.ScreenPointToRay(screenPos);
			}
		}
	}

	private readonly List<InputListener> listeners = new List<InputListener>();
	private readonly TouchDevice device = new TouchDevice();

	private readonly List<UICamera> disabledUICameras = new List<UICamera>();

	private GameObject touchTarget;
	private float maxTouchDistance = 1000f;
	private int touchLayerMask = ~0;

	private bool touching;
	private bool uiTouch;
	private Vector3 touchBeginPos;
	private GameObject selectedObject;

	/// <summary>
	/// Screen position of the touch at the previous move (at the begin for the first move).
	/// </summary>
	public Vector3 LastTouchDragPos { get; private set; }

	/// <summary>
	/// Squared screen distance of the touch from where it began.
	/// </summary>
	public float TouchDragDistance { get; private set; }

	/// <summary>
	/// A listener added first gets the touches before the ones already there.
	/// </summary>
	public void AddInputListener(InputListener listener, bool first)
	{
		if (this.listeners.Contains(listener))
		{
			return;
		}
		if (first)
		{
			this.listeners.Insert(0, listener);
		}
		else
		{
			this.listeners.Add(listener);
		}
	}

	public void RemoveInputListener(InputListener listener)
	{
		this.listeners.Remove(listener);
	}

	public void SetParams(GameObject touchTarget, float maxTouchDistance, int touchLayerMask)
	{
		this.touchTarget = touchTarget;
		this.maxTouchDistance = maxTouchDistance;
		this.touchLayerMask = touchLayerMask;
	}

	/// <summary>
	/// The object that alone can be touched now, or null.
	/// </summary>
	public GameObject GetTouchTarget()
	{
		return this.touchTarget;
	}

	public TouchDevice GetCurrentDeveice()
	{
		return this.device;
	}

	/// <summary>
	/// The object that the current touch hit when it began.
	/// </summary>
	public GameObject GetSelectedObject()
	{
		return this.selectedObject;
	}

	/// <summary>
	/// The nearest object on the touch layers that the ray hits, kept to the touch target when one
	/// is set.
	/// </summary>
	public GameObject GetRaycastHitObject(Ray ray, float distance)
	{
		RaycastHit hit;
		return this.Raycast(ray, distance, out hit) ? hit.collider.gameObject : null;
	}

	private bool Raycast(Ray ray, float distance, out RaycastHit nearest)
	{
		nearest = default(RaycastHit);
		bool found = false;
		foreach (RaycastHit hit in Physics.RaycastAll(ray.origin, ray.direction, distance, this.touchLayerMask))
		{
			GameObject go = hit.collider.gameObject;
			if (this.touchTarget != null && go != this.touchTarget && !go.transform.IsChildOf(this.touchTarget.transform))
			{
				continue;
			}
			if (!found || hit.distance < nearest.distance)
			{
				nearest = hit;
				found = true;
			}
		}
		return found;
	}

	/// <summary>
	/// A press that began on the UI (a slot dragged out into the world) starts a world touch now.
	/// </summary>
	public void SetTouchBeginValid()
	{
		if (!this.touching)
		{
			this.BeginTouch(this.device.position);
		}
	}

	public void Disable2DInput()
	{
		this.Set2DInput(false);
	}

	public void Enable2DInput()
	{
		this.Set2DInput(true);
	}

	public void EnableAllInput()
	{
		this.Set2DInput(true);
	}

	private void Set2DInput(bool enable)
	{
		if (!enable)
		{
			foreach (UICamera uiCamera in UICamera.list.ToArray())
			{
				uiCamera.enabled = false;
				this.disabledUICameras.Add(uiCamera);
			}
			return;
		}
		foreach (UICamera uiCamera in this.disabledUICameras)
		{
			if (uiCamera != null)
			{
				uiCamera.enabled = true;
			}
		}
		this.disabledUICameras.Clear();
	}

	public void Update()
	{
		// A touch that began on the UI is no world touch, unless what it drags out makes it one
		// (SetTouchBeginValid).
		if (this.device.pressed && !this.touching)
		{
			this.uiTouch = this.uiTouch || UICamera.isOverUI;
			if (!this.uiTouch)
			{
				this.BeginTouch(this.device.position);
			}
		}
		else if (this.device.pressed && this.touching)
		{
			if (this.device.position != this.LastTouchDragPos)
			{
				Vector3 screenPos = this.device.position;
				this.TouchDragDistance = (screenPos - this.touchBeginPos).sqrMagnitude;
				this.Dispatch(l => l.OnTouchMove(this.ScreenRay(screenPos), screenPos));
				this.LastTouchDragPos = screenPos;
			}
		}
		else if (!this.device.pressed && this.touching)
		{
			Vector3 screenPos = this.device.position;
			this.touching = false;
			this.Dispatch(l => l.OnTouchEnd(this.ScreenRay(screenPos), screenPos));
			this.selectedObject = null;
		}
		if (!this.device.pressed)
		{
			this.uiTouch = false;
		}
	}

	private void BeginTouch(Vector3 screenPos)
	{
		this.touching = true;
		this.touchBeginPos = screenPos;
		this.LastTouchDragPos = screenPos;
		this.TouchDragDistance = 0f;

		Ray ray = this.ScreenRay(screenPos);
		RaycastHit hit;
		// A touch on the touch target or a part of it (its touch box) selects the target.
		this.selectedObject = this.Raycast(ray, this.maxTouchDistance, out hit) ? (this.touchTarget ?? hit.collider.gameObject) : null;
		if (this.selectedObject != null)
		{
			foreach (InputListener listener in this.listeners.ToArray())
			{
				if (listener.OnTouchDirect(hit))
				{
					return;
				}
			}
		}
		GameObject hitObject = this.selectedObject;
		this.Dispatch(l => l.OnTouchBegin(hitObject, ray, screenPos));
	}

	private Ray ScreenRay(Vector3 screenPos)
	{
		Camera cam = Camera.main;
		return cam != null ? cam.ScreenPointToRay(screenPos) : new Ray(screenPos, Vector3.forward);
	}

	private void Dispatch(System.Func<InputListener, InputResult> call)
	{
		foreach (InputListener listener in this.listeners.ToArray())
		{
			if (call(listener) != InputResult.Fallback)
			{
				return;
			}
		}
	}
}
