using UnityEngine;

/// <summary>
/// An item that can be dragged out of its slot: when a drag starts on the slot, a copy of it is made
/// under the UI root and that copy follows the touch (OnClone, OnDragDropStart, OnDragDropMove) until
/// it is let go over a surface (OnDragDropRelease), when it is destroyed. The slot itself stays;
/// subclasses hide or change it as they need. The drag comes as NGUI's drag messages (OnDragStart,
/// OnDrag, OnDragEnd) sent to the slot by the UI camera, or starts with StartDragging; as NGUI's
/// drag-drop items do, the slot hands the touch's drag to the copy, so the drag goes on when the
/// slot's screen closes. With
/// cameraMoveAtEdge the town camera pans while the copy is held near an edge of the screen.
/// </summary>
public class TDragDropItem : MonoBehaviour
{
	private const float EdgeMargin = 0.08f;
	private const float EdgePanSpeed = 300f;

	public bool cameraMoveAtEdge;

	private TDragDropItem dragClone;
	private bool dragging;
	private Vector2 touchPos;

	/// <summary>
	/// Starts the drag now, as if the touch on the slot had begun to drag (e.g. after a long press
	/// in a scroll view).
	/// </summary>
	public void StartDragging()
	{
		this.OnDragStart();
	}

	private void OnDragStart()
	{
		if (!this.enabled || this.dragClone != null)
		{
			return;
		}
		GameObject go = NGUITools.AddChild(ManagerBase<WidgetManager>.Instance.GetUIRoot().gameObject, this.gameObject);
		go.transform.position = this.transform.position;
		Collider col = go.GetComponent<Collider>();
		if (col != null)
		{
			// The copy must not hide the surfaces under it from the touch.
			col.enabled = false;
		}
		this.dragClone = go.GetComponent<TDragDropItem>();
		if (UICamera.currentTouch != null)
		{
			UICamera.currentTouch.dragged = go;
		}
		this.dragClone.OnClone(this.gameObject);
		this.dragClone.OnDragDropStart();
	}

	/// <summary>
	/// The copy that is dragged: the slot's, or this one when the touch was handed to it.
	/// </summary>
	private TDragDropItem DraggedCopy()
	{
		return this.dragClone != null ? this.dragClone : (this.dragging ? this : null);
	}

	private void OnDrag(Vector2 delta)
	{
		TDragDropItem clone = this.DraggedCopy();
		if (clone != null)
		{
			clone.OnDragDropMove(delta);
		}
	}

	private void OnDragEnd()
	{
		TDragDropItem clone = this.DraggedCopy();
		if (clone == null)
		{
			return;
		}
		this.dragClone = null;
		clone.OnDragDropRelease(UICamera.currentTouch != null ? UICamera.currentTouch.current : null);
	}

	/// <summary>
	/// Called on the copy right after it is made from the source slot.
	/// </summary>
	protected virtual void OnClone(GameObject source)
	{
	}

	protected virtual void OnDragDropStart()
	{
		this.gameObject.SetActive(true);
		this.dragging = true;
		this.touchPos = UICamera.currentTouch != null ? UICamera.currentTouch.pos : new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
	}

	/// <summary>
	/// The copy moves with the touch.
	/// </summary>
	protected virtual void OnDragDropMove(Vector2 delta)
	{
		this.transform.localPosition += new Vector3(delta.x, delta.y, 0f);
		this.touchPos = UICamera.currentTouch != null ? UICamera.currentTouch.pos : this.touchPos + delta;
	}

	/// <summary>
	/// The copy is let go over the surface (null over nothing) and goes away.
	/// </summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		this.dragging = false;
		Object.Destroy(this.gameObject);
	}

	private void Update()
	{
		if (!this.dragging || !this.cameraMoveAtEdge || Camera.main == null)
		{
			return;
		}
		Vector2 push = Vector2.zero;
		float marginX = Screen.width * EdgeMargin;
		float marginY = Screen.height * EdgeMargin;
		if (this.touchPos.x < marginX)
		{
			push.x = -1f;
		}
		else if (this.touchPos.x > Screen.width - marginX)
		{
			push.x = 1f;
		}
		if (this.touchPos.y < marginY)
		{
			push.y = -1f;
		}
		else if (this.touchPos.y > Screen.height - marginY)
		{
			push.y = 1f;
		}
		PlayerCamera playerCamera = Camera.main.GetComponent<PlayerCamera>();
		if (push != Vector2.zero && playerCamera != null)
		{
			// Panning as if the ground were dragged away from the edge.
			Vector3 center = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
			Vector3 step = new Vector3(push.x, push.y, 0f) * EdgePanSpeed * Time.deltaTime;
			playerCamera.TouchMoveDelta(center, center - step);
		}
	}
}
