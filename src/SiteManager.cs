/*
 * Owns controllers for site slots that are not opened yet, plus the list of opened slot IDs.
 * LoadSlots takes the opened list and, for each Site-type field slot not in it, creates SiteData,
 * stores it in DataManager.Sites, builds a controller and reports the slot as closed.
 * GetOpenSiteEnough looks for the first unopened site whose materials, field points and resident
 * level all meet its blueprint, and caches it. OpenExpandSite and GetSiteLookAtPosition then use
 * that cached site. After leaving the current town, every site's physics is reset.
 */
using UnityEngine;
using QuavaRix.Blueprint;
using System.Collections.Generic;

public class SiteManager : ManagerBase<SiteManager>, EventListener
{
	//체험존 확장이 가능한 사이트
	private SiteController currentOpenAbleSite;
	
	Dictionary<InstanceID, SiteController> sites = new Dictionary<InstanceID, SiteController>();
	List<int> openedSites = new List<int>();

	public SiteManager()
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

	public void LoadSlots(List<int> openedSiteSlotIDs, ref List<int> closedSiteSlotIDs)
	{
		if (openedSiteSlotIDs != null)
		{
			// The caller's list is kept by reference, not copied, so SetSiteOpened,
			// SetOpenSiteList and ClearAll later change that same list.
			openedSites = openedSiteSlotIDs;
		}
		else
		{
			openedSites.Clear();
		}

		DataManager dataManager = ManagerBase<DataManager>.Instance;

		// The closed list is always replaced with a new one, even when no Site slots exist.
		closedSiteSlotIDs = new List<int>();
		foreach (KeyValuePair<int, FieldSlot> item in dataManager.FieldSlots)
		{
			FieldSlot fldSlot = item.Value;
			if (BlueprintStorage.Instance.Tables.FieldSlot[fldSlot.slotIndex].Type == FieldSlotType.Site)
			{
				if (!openedSites.Contains(fldSlot.slotIndex))
				{
					SiteData data = new SiteData(fldSlot.slotIndex);
					// Any earlier SiteData for the same slot in DataManager.Sites is overwritten.
					dataManager.Sites[fldSlot.slotIndex] = data;
					data.GridPos = fldSlot.GetGridPos();
					data.Direction = fldSlot.direction;
					SiteController ctrl = new SiteController(data);
					// Dictionary.Add throws on a duplicate ID, so UnloadTown (ClearAll) must run
					// before LoadSlots is called again for the same slots.
					sites.Add(ctrl.ID, ctrl);

					// closed site list
					closedSiteSlotIDs.Add(fldSlot.slotIndex);
				}
			}
		}
	}

	public void DestroyController(InstanceID instanceId)
	{
		SiteController ctrl = FindController(instanceId);
		if (ctrl != null)
		{
			ctrl.Despawn();
			sites.Remove(instanceId);
		}
	}

	private void ClearAll()
	{
		foreach (var item in sites)
		{
			var ctrl = item.Value;
			ctrl.Despawn();
		}
		sites.Clear();
        openedSites.Clear();
    }

	public SiteController FindController(InstanceID instanceId)
	{
		SiteController ctrl = null;
		if (sites.TryGetValue(instanceId, out ctrl))
		{
			return ctrl;
		}

		return null;
	}

	public void SetSiteOpened(int slotId)
	{
        // The slot is added even if it is already listed. Only the first controller with a
        // matching slot is opened, and it stays registered.
        openedSites.Add(slotId);

        SiteController ctrl;
		foreach(var item in sites)
		{
			ctrl = item.Value;

			if(ctrl != null && ctrl.GetSiteData().SlotId == slotId)
			{
				ctrl.OpenSite();
				break;
			}
		}
	}

	/// <summary>
	/// Returns the first site in the dictionary that is not opened, or null when there are none.
	/// </summary>
	public GameObject GetNotOpenSite()
	{
		foreach(var item in sites)
		{
			if (item.Value == null || openedSites.Contains(item.Value.GetSiteData().SlotId))
			{
				continue;
			}

			return item.Value.GetGameObject();
		}

		return null;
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
                            if (args.prevTownID == ManagerBase<DataManager>.Instance.GetTown().ID)
                                OnResetWorldPosition();
                        }
                    }
                    break;
            }
        }
        return false;
	}

    private void OnResetWorldPosition()
    {
        foreach (var item in sites)
        {
            var ctrl = item.Value;
            ctrl.ResetPhysics();
        }
    }

    public void ApplyQualitySetting()
    {
        foreach (var item in sites)
        {
            var ctrl = item.Value;
            ctrl.ApplyQualitySetting();
        }
    }

    bool GetSiteMaterialEnough(QuavaRix.Blueprint.Site siteRef)
	{
		StorageStuffData stuff = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage;

		// Each of the three materials must be held at least in its required count; the first
		// shortfall returns false.
		if (stuff.FindItemByRefID(siteRef.Material1.ItemRef) < siteRef.Material1.Count)
		{
			return false;
		}

		if (stuff.FindItemByRefID(siteRef.Material2.ItemRef) < siteRef.Material2.Count)
		{
			return false;
		}	

		if (stuff.FindItemByRefID(siteRef.Material3.ItemRef) < siteRef.Material3.Count)
		{
			return false;
		}	

		return true;
	}

	bool GetSiteFieldPointEnough(QuavaRix.Blueprint.Site siteRef)
	{
		// The comparison is strict: with a limit of 10, a field point total of 10 fails and 11
		// passes.
		if (ManagerBase<DataManager>.Instance.GetTown().FieldPoint > siteRef.FieldPointLimit)
		{
			return true;
		}
		
		return false;
	}

	bool GetSiteLevelEnough(QuavaRix.Blueprint.Site siteRef)
	{
		// Equality passes: a level limit of 5 is met by resident level 5.
		if(siteRef.LevLimit <= ManagerBase<DataManager>.Instance.GetResident().Level)
		{
			return true;
		}
		return false;
	}

	public bool GetOpenSiteEnough()
	{
		if (!ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			return false;
		}

		if (!ManagerBase<DataManager>.Instance.IsOutdoor())
		{
			return false;
		}

		bool ret = false;

		StorageStuffData stuff = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage;
		// The cache is cleared before the scan, so a failed search leaves it null. The early
		// returns above leave the previous cache untouched.
		currentOpenAbleSite = null;
		foreach (var item in sites)
		{
			SiteController ctrl = item.Value;

			if (ctrl == null || openedSites.Contains(ctrl.GetSiteData().SlotId))
			{
				continue;
			}

			if (!GetSiteMaterialEnough(ctrl.GetSiteData().SiteRef))
			{
				continue;
			}

			if (!GetSiteFieldPointEnough(ctrl.GetSiteData().SiteRef))
			{
				continue;
			}

			if (!GetSiteLevelEnough(ctrl.GetSiteData().SiteRef))
			{
				continue;
			}

			// Only the first qualifying site is cached; dictionary order decides which one that
			// is.
			currentOpenAbleSite = ctrl;
			ret = true;
			break;
		}

		return ret;
	}

	public Vector3 GetSiteLookAtPosition()
	{
		// currentOpenAbleSite must be set, that is, GetOpenSiteEnough must have returned true, or
		// this dereferences null.
		return currentOpenAbleSite.GetSiteLookAtPosition();
	}

	public void OpenExpandSite()
	{
		if(currentOpenAbleSite == null)
		{
			return;
		}

		CameraController camCtrl = GameManager.Scene.CameraController;
		if (camCtrl != null)
		{
			camCtrl.SetLookAtTarget(ManagerBase<SiteManager>.Instance.GetSiteLookAtPosition());
		}
		
		// Selects the cached site's game object, which is null if its scene object does not exist.
		ManagerBase<UIManager>.Instance.SelectTarget(currentOpenAbleSite.GetGameObject());
	}

	public void SetOpenSiteList(int slotId)
	{
		// Only records the slot as opened; unlike SetSiteOpened, it does not open any controller.
		if (!openedSites.Contains(slotId))
		{
			openedSites.Add(slotId);
		}
	}
}
