/*
 * Binds one site slot's data to a scene object through the base controller's load and place steps.
 * OnLoad creates the container object and gives it the site blueprint's ID and name. OnPlace puts
 * it on the ground facing the slot's direction and occupies its grid cells through
 * OnSetGridOccupant. OnUnplace hides it and frees the cells through OnUnsetGridOccupant, and
 * OnFree releases its resources and destroys it. The instance ID is built from the Site type and
 * the slot ID, which links it to SiteManager's lookups.
 */
using QuavaRix.Blueprint;
using UnityEngine;

public class SiteController : OutdoorGridObjectController
{
	private SiteData selfData;
	private SiteObject selfObject;

	public SiteController(SiteData siteData)
	{
		// With slot ID 0 the instance ID is 0, and such a site never occupies the grid.
		this.instanceID = new InstanceID(IdentifierType.Site, siteData.SlotId);
		this.selfData = siteData;
		pData = new PosLogicData(true, siteData.GridPos, siteData.Direction);
		pData.SetSizeOffset(siteData.SiteRef.Area, siteData.SiteRef.PivotOffset);
		Spawn();
	}

	public GameObject GetGameObject()
	{
		return selfObject != null ? selfObject.gameObject : null;
	}

	/// <summary>
	/// Only the data reference is replaced. pData is not rebuilt, so the position, direction and
	/// size stay as they were at construction.
	/// </summary>
	public void SetData(SiteData lData)
	{
		this.selfData = lData;
	}

	public SiteData GetSiteData()
	{
		return selfData;
	}

	protected override void OnLoad()
	{
		GameObject go = ResourceHelper.CreateSite(0, "+Site", GameManager.Scene.WildGroup.transform);
		selfObject = GOHelper.GetComponent<SiteObject>(go);
		selfObject.SetResourceInfo(selfData.SiteRef.ID, selfData.SiteRef.Name);
		Loaded = true;
	}

	protected override void OnFree()
	{
		if (selfObject != null)
		{
			selfObject.OnFreeResource();
			Object.Destroy(selfObject.gameObject);
			selfObject = null;
		}
		Loaded = false;
	}

	protected override void OnPlace()
	{
		if (selfObject != null)
		{
			Vector2 logicPos = pData.GetLogicPos();
			float height = MathFunctions.GetRaycastHeightByLogicPos(pData.IsOutdoor, logicPos, LayerDef.maskForGroundHeight);
			selfObject.isOutdoor = pData.IsOutdoor;
			selfObject.SetPosition(logicPos);
			selfObject.SetHeight(height);
			selfObject.SetDirection(pData.Direction);
			selfObject.ForceUpdatePhysics();
			Identity id = GOHelper.GetComponent<Identity>(selfObject.gameObject);
			id.instanceID = instanceID;
			// Unlike ShellfishController, refID here is the site blueprint ID, not the slot ID.
			id.refID = selfData.SiteRef.ID;
		}

		if (instanceID.id != 0 && !Placed)
		{
			OnSetGridOccupant();
			Placed = true;
		}
	}

	protected override void OnUnplace()
	{
		if (selfObject != null)
		{	
			selfObject.gameObject.SetActive(false);
		}

		if (Placed)
		{
			OnUnsetGridOccupant();
			Placed = false;
		}
	}

	/// <summary>
	/// The object is told first and the cells are released after, which is the reverse of the order
	/// in OnSetGridOccupant.
	/// </summary>
	protected override void OnUnsetGridOccupant()
	{
		selfObject.UnsetGridOccupied();
		ManagerBase<GridSystem>.Instance.UnsetOccupied(pData.IsOutdoor, pData.GridPos, pData.Direction, selfData.SiteRef.Area, selfData.SiteRef.PivotOffset, GridOccupants.Site);
	}

	protected override void OnSetGridOccupant()
	{
		ManagerBase<GridSystem>.Instance.SetOccupied(pData.IsOutdoor, pData.GridPos, pData.Direction, selfData.SiteRef.Area, selfData.SiteRef.PivotOffset, GridOccupants.Site);
		selfObject.SetGridOccupied();
	}

    public void ApplyQualitySetting()
    {
        if (selfObject != null)
        {
            selfObject.ApplyQualitySetting();
        }
    }

    public void OpenSite()
    {
		if (selfObject != null)
		{
			// The blueprint's area width and height are passed to the object.
			selfObject.OpenSite(selfData.SiteRef.Area.Width, selfData.SiteRef.Area.Height);
		}
	}

	public Vector3 GetSiteLookAtPosition()
	{
		if (selfObject != null)
		{
			return selfObject.GetTargetLookAtPosition();
		}
		// Returns the zero vector when no scene object exists.
		return new Vector3(0, 0, 0);
	}
}
