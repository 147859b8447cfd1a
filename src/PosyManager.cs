/*
 * Keeps two registries keyed by instance ID, one for posy controllers and one for posy advert
 * controllers, and creates, finds and destroys them on request. Lookups and destruction check the
 * ID type first, so a Posy ID is only looked up among posies and a PosyAdvert ID only among
 * adverts. Unloading the town despawns every controller and empties both registries. In Awake the
 * manager subscribes to world events. On a scene-preparing event that leaves the current town, it
 * resets physics on every tracked controller.
 */
using UnityEngine;
using QuavaRix.Blueprint;

public class PosyManager : ManagerBase<PosyManager>, EventListener
{
	/// <summary>
	/// The KVList is read both by key (TryGetValue) and by position (indexer with .Value); the
	/// loops in ClearAll and OnResetWorldPosition walk it by position.
	/// </summary>
	KVList<InstanceID, PosyController> posies = new KVList<InstanceID, PosyController>();
	KVList<InstanceID, PosyAdvertController> posiesAD = new KVList<InstanceID, PosyAdvertController>();

	public PosyManager()
	{
	}

	public override void Awake()
	{
		ManagerBase<WorldEventManager>.Instance.AddEventListener(this);
	}

	public override void UnloadTown()
	{
		ClearAll();
	}

	public PosyController CreateController(PosyData pData)
	{
		PosyController ctrl = new PosyController(pData);
		posies.Add(ctrl.ID, ctrl);
		return ctrl;
	}

	public PosyAdvertController CreateAdvertController(GridPos gridPos)
	{
		PosyAdvertController ctrl = new PosyAdvertController(gridPos);
		posiesAD.Add(ctrl.ID, ctrl);
		return ctrl;
	}

	public void DestroyController(InstanceID id)
	{
		// Only Posy and PosyAdvert IDs have any effect; any other type, or an ID that is not
		// registered, leaves both registries unchanged.
		if (id.idType == IdentifierType.Posy)
		{
			PosyController ctrl = FindController(id);
			if (ctrl != null)
			{
				// The controller is despawned before its entry is removed, so it is still
				// reachable while it releases itself.
				ctrl.Despawn();
				posies.Remove(id);
			}
		}
		else if (id.idType == IdentifierType.PosyAdvert)
		{
			PosyAdvertController ctrl = FindAdvertController(id);
			if (ctrl != null)
			{
				ctrl.Despawn();
				posiesAD.Remove(id);
			}
		}
	}

	private void ClearAll()
	{
		// The controllers are despawned in one positional loop and the list is cleared afterwards,
		// because removing entries inside the loop would shift the indices being walked.
		for (int i = 0; i < posies.Count; i++)
		{
			var ctrl = posies[i].Value;
			ctrl.Despawn();
		}
		posies.Clear();

		for (int i = 0; i < posiesAD.Count; i++)
		{
			var ctrl = posiesAD[i].Value;
			ctrl.Despawn();
		}
		posiesAD.Clear();
	}

	public PosyController FindController(InstanceID instanceID)
	{
		if (instanceID.idType == IdentifierType.Posy)
		{
			PosyController ctrl = null;
			if (posies.TryGetValue(instanceID, out ctrl))
			{
				return ctrl;
			}
		}
		return null;
	}

	public PosyAdvertController FindAdvertController(InstanceID instanceID)
	{
		if (instanceID.idType == IdentifierType.PosyAdvert)
		{
			PosyAdvertController ctrl = null;
			if (posiesAD.TryGetValue(instanceID, out ctrl))
			{
				return ctrl;
			}
		}
		return null;
	}

	void OnResetWorldPosition()
	{
		for (int i = 0; i < posies.Count; i++)
		{
			var ctrl = posies[i].Value;
			ctrl.ResetPhysics();
		}
		for (int i = 0; i < posiesAD.Count; i++)
		{
			var ctrl = posiesAD[i].Value;
			ctrl.ResetPhysics();
		}
	}

	public bool OnMessage(EventBase msg)
	{
		if (msg is WorldEvent)
		{
			var evt = (E_WORLD_EVENT)msg.MsgType;
			switch (evt)
            {
                case E_WORLD_EVENT.SCENE_PREPARING:
                    {
                        OutdoorSceneChangedEventArgs args = msg.GetParam(0) as OutdoorSceneChangedEventArgs;
                        if (args != null)
                        {
                            // Physics is reset only when the scene being left is the current town;
                            // a missing or differently typed first parameter is ignored.
                            if (args.prevTownID == ManagerBase<DataManager>.Instance.GetTown().ID)
                                OnResetWorldPosition();
                        }
                    }
                    break;
            }
        }
        // Returns false for every message, whether or not it was handled.
        return false;
	}
}
