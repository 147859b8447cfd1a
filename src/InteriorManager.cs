using System.Collections.Generic;

/// <summary>
/// Owns the controller of the room the player is in (a house, shop, aquarium, beauty shop or craft
/// shop interior), keyed by the interior's instance id.
/// </summary>
public class InteriorManager : ManagerBase<InteriorManager>
{
	Dictionary<InstanceID, InteriorController> ctrls = new Dictionary<InstanceID, InteriorController>();

	public override void UnloadTown()
	{
		foreach (InteriorController ctrl in ctrls.Values)
		{
			ctrl.Despawn();
		}
		ctrls.Clear();
	}

	public HouseInteriorController CreateController(HouseInteriorData data)
	{
		return Add(new HouseInteriorController(data));
	}

	public ShopInteriorController CreateController(ShopInteriorData data)
	{
		return Add(new ShopInteriorController(data));
	}

	public AquariumInteriorController CreateController(AquariumInteriorData data)
	{
		return Add(new AquariumInteriorController(data));
	}

	public BeautyShopInteriorController CreateController(BeautyShopInteriorData data)
	{
		return Add(new BeautyShopInteriorController(data));
	}

	public CraftShopInteriorController CreateController(CraftShopInteriorData data)
	{
		return Add(new CraftShopInteriorController(data));
	}

	T Add<T>(T ctrl) where T : InteriorController
	{
		InteriorController old = FindController(ctrl.ID);
		if (old != null)
		{
			old.Despawn();
		}
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public InteriorController FindController(InstanceID interiorID)
	{
		InteriorController ctrl;
		return ctrls.TryGetValue(interiorID, out ctrl) ? ctrl : null;
	}

	/// <summary>
	/// The loaded interior of that kind, or null.
	/// </summary>
	public T FindController<T>() where T : InteriorController
	{
		foreach (InteriorController ctrl in ctrls.Values)
		{
			T typed = ctrl as T;
			if (typed != null)
			{
				return typed;
			}
		}
		return null;
	}
}
