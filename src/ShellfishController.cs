/*
 * Binds one shellfish data record to a scene object through the base controller's load and place
 * steps. OnLoad creates a container object and gives it the model's bundle number and name.
 * OnPlace sets the object on the ground height at its logic position with a random yaw, then marks
 * its grid cells as occupied. OnUnplace hides the object and releases the cells, and OnFree
 * releases its resources and destroys it. The Placed flag makes sure the cells are set and unset
 * only once.
 */
using UnityEngine;

public class ShellfishController : OutdoorGridObjectController
{
	private ShellfishData selfData;
	private ShellfishObject selfObject;

	public ShellfishController(ShellfishData data)
	{
		this.instanceID = data.InstanceID;
		this.selfData = data;
		// The facing is always South; the area and pivot offset come from the data record.
		pData = new PosLogicData(true, data.GridPos, QuavaRix.Blueprint.Direction.South);
		pData.SetSizeOffset(data.Area, data.PivotOffset);
		// Spawn runs last, after instanceID, selfData and pData have been set.
		Spawn();
	}

	public ShellfishData GetData()
	{
		return selfData;
	}

	public GameObject GetGameObject()
	{
		return selfObject != null ? selfObject.gameObject : null;
	}

	protected override void OnLoad()
	{
		GameObject go = ResourceHelper.CreateWildObject(-1, "+Beach", GameManager.Scene.WildGroup.transform);
		selfObject = GOHelper.GetComponent<ShellfishObject>(go);
		GOHelper.GetComponent<ShellfishActionGather>(go);
		// Only the model's bundle number and name are stored here; the model itself is loaded
		// later by the object.
		selfObject.SetResourceInfo(selfData.ShellfishRef.BundleNumber, selfData.ShellfishRef.Name);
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
			// The int overload of Random.Range excludes its upper bound, so the yaw is 0–359. It
			// is picked again on each placement, so the rotation changes whenever the object is
			// placed again.
			selfObject.SetAngle(Random.Range(0, 360));
			selfObject.ForceUpdatePhysics();
			selfObject.gameObject.SetActive(true);
			Identity id = GOHelper.GetComponent<Identity>(selfObject.gameObject);
			id.instanceID = instanceID;
			// refID carries the field slot ID, not a blueprint ID.
			id.refID = selfData.SlotId;
		}
		
		// An instance ID of 0 never occupies the grid. The Placed guard stops a second OnPlace
		// from marking the same cells again.
		if (instanceID.id != 0 && !Placed)
		{
			ManagerBase<GridSystem>.Instance.SetOccupied(pData.IsOutdoor, pData.GridPos, pData.Direction, selfData.Area, selfData.PivotOffset, GridOccupants.Relic);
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
			// The same position, direction, area, pivot and occupant type as SetOccupied are
			// passed, so exactly the cells claimed earlier are released.
			ManagerBase<GridSystem>.Instance.UnsetOccupied(pData.IsOutdoor, pData.GridPos, pData.Direction, selfData.Area, selfData.PivotOffset, GridOccupants.Relic);
			Placed = false;
		}
	}

	public void OnLevelUp()
	{
		if (selfObject != null)
		{
			selfObject.OnLevelUp();
		}
	}

	public void OnPickUpBeach()
	{
		if (selfObject != null)
		{
			selfObject.OnPickUpBeach();
		}
	}
}
