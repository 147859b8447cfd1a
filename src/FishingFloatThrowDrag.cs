using UnityEngine;

/// <summary>
/// Casting a float by dragging it from the fishing rod widget onto the water: the drag starts the
/// throwing state, and letting go over the sea or the river (or the tutorial's fishing target) casts
/// it there; let go anywhere else, nothing is cast.
/// </summary>
public class FishingFloatThrowDrag : ITargetAction, ITargetActionDraggable
{
	GameObject target;
	int fishingFloatRefID;
	Transform item;
	UIStateFishingFloatThrow state;

	public FishingFloatThrowDrag(GameObject target, int fishingFloatRefID)
	{
		this.target = target;
		this.fishingFloatRefID = fishingFloatRefID;
		UpdateState();
	}

	public ActionButtonID ButtonID
	{
		get { return ActionButtonID.FloatThrow; }
	}

	public object Context
	{
		get { return null; }
	}

	public ActionState State { get; private set; }

	public ActionInactiveReason InactiveReason { get; private set; }

	public int LevLimit
	{
		get { return 0; }
	}

	public void UpdateState()
	{
		State = ActionState.Active;
		InactiveReason = ActionInactiveReason.None;
	}

	public ITargetActionDraggable GetDraggable()
	{
		return this;
	}

	public void Run()
	{
	}

	public void DragStart()
	{
		state = new UIStateFishingFloatThrow();
		ManagerBase<UIManager>.Instance.ChangeState(state);
		ManagerBase<UIManager>.Instance.SetTouchBegin(true);
	}

	public void DragMove(Transform item)
	{
		this.item = item;
	}

	/// <summary>
	/// The water under the float decides the habitat; the tutorial's target is the sea.
	/// </summary>
	public void DragRelease(GameObject surface)
	{
		ManagerBase<UIManager>.Instance.SetTouchBegin(false);
		ManagerBase<WidgetManager>.Instance.HideWidget("Fishing Rod Widget");
		if (item != null)
		{
			Vector3 screenPos = ManagerBase<WidgetManager>.Instance.GetCamera().WorldToScreenPoint(item.position);
			Ray ray = GameManager.Scene.MainCamera.ScreenPointToRay(screenPos);
			foreach (RaycastHit hit in Physics.RaycastAll(ray.origin, ray.direction, 1000f, ~0))
			{
				FishingActionFloatThrow water = hit.collider.GetComponent<FishingActionFloatThrow>();
				if (water != null || hit.collider.gameObject == target)
				{
					state.Throw(fishingFloatRefID, water != null ? water.habitat : QuavaRix.Blueprint.FishHabitat.Sea);
					return;
				}
			}
		}
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}
}
