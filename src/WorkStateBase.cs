using System.Collections.Generic;
using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// A work mode where the player drags a finger over several world objects (fields to sow or to
/// harvest ...) to pick them, and all the picks are sent in one request when the finger lifts.
/// A touched object is picked when the subclass accepts it (OnCheckTarget), there is room in the
/// storage (OnCheckStorage, else the full storage is shown) and what the work uses is there
/// (OnCheckStuff); OnAddTarget then reserves it, and what the picks give or take is counted in
/// the asset basket.
/// </summary>
public abstract class WorkStateBase : UIStateBase
{
	public class TargetSelection
	{
		public GameObject gameObject;
	}

	protected GameObject firstTarget;
	protected List<TargetSelection> multiTargets = new List<TargetSelection>();
	protected bool isSelectLock;

	private AssetBasketData assetBasket = new AssetBasketData();

	protected WorkStateBase(UIState state)
		: base(state)
	{
	}

	/// <summary>
	/// The object the mode was opened on is picked first.
	/// </summary>
	public override void Enter()
	{
		base.Enter();
		if (firstTarget != null)
		{
			TryToUpdateMultiTargetSelection(firstTarget);
		}
	}

	public AssetBasketData GetAssetBasket()
	{
		return assetBasket;
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		if (hitObject != null)
		{
			TryToUpdateMultiTargetSelection(hitObject);
		}
		return InputResult.Override;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		GameObject target = FindTouched(ray);
		if (target != null)
		{
			TryToUpdateMultiTargetSelection(target);
		}
		return InputResult.Override;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		TryAllTargets();
		return InputResult.Override;
	}

	/// <summary>
	/// Picks the object, or the object with an Identity it belongs to, unless it is picked
	/// already or a check turns it down.
	/// </summary>
	public void TryToUpdateMultiTargetSelection(GameObject target)
	{
		Identity identity = target.GetComponentInParent<Identity>();
		if (identity == null)
		{
			return;
		}
		target = identity.gameObject;

		if (multiTargets.Exists(ts => ts.gameObject == target))
		{
			return;
		}

		StuffType storageType;
		if (OnCheckTarget(target) == false)
		{
			return;
		}
		// A storage with no room for the pick says which one is full.
		if (OnCheckStorage(target, out storageType) == false)
		{
			ManagerBase<UIManager>.Instance.StorageFull(storageType);
			return;
		}
		if (OnCheckStuff(target) == false)
		{
			return;
		}

		TargetSelection selection = new TargetSelection { gameObject = target };
		multiTargets.Add(selection);
		OnAddTarget(selection);
	}

	/// <summary>
	/// A button dragged out of a screen (a seed, a harvest button) picks what lies under it, as a
	/// touch moving there would.
	/// </summary>
	public void OnItemDragMove(Transform item)
	{
		Vector3 screenPos = ManagerBase<WidgetManager>.Instance.GetCamera().WorldToScreenPoint(item.position);
		OnTouchMove(GameManager.Scene.MainCamera.ScreenPointToRay(screenPos), screenPos);
	}

	/// <summary>
	/// Sends the picks; the mode ends when the reply is handled.
	/// </summary>
	public abstract void TryAllTargets();

	protected abstract bool OnCheckTarget(GameObject target);

	protected virtual bool OnCheckStorage(GameObject target, out StuffType storageType)
	{
		storageType = StuffType.Silo;
		return true;
	}

	protected virtual bool OnCheckStuff(GameObject target)
	{
		return true;
	}

	protected abstract void OnAddTarget(TargetSelection ts);

	protected override int GetTouchLayerMask()
	{
		return LayerDef.maskForTouch;
	}

	private GameObject FindTouched(Ray ray)
	{
		GameObject found = null;
		float nearest = float.MaxValue;
		foreach (RaycastHit hit in Physics.RaycastAll(ray.origin, ray.direction, GetMaxTouchDistance(), GetTouchLayerMask()))
		{
			if (hit.distance < nearest)
			{
				nearest = hit.distance;
				found = hit.transform.gameObject;
			}
		}
		return found;
	}
}
