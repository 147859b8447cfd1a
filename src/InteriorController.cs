using UnityEngine;

/// <summary>
/// A room: its model, and the room's grid that GridSystem.LoadIndoor reads (kept on the model's
/// InteriorObject).
/// </summary>
public class InteriorController : ObjectController
{
	/// <summary>
	/// A building's room model is named after its exterior with this suffix.
	/// </summary>
	protected const string InteriorSuffix = "_Interior";

	protected InteriorObject interiorObject;

	protected InteriorController(InstanceID interiorID, int bundleNumber, string modelName)
	{
		instanceID = interiorID;
		GameObject go = ResourceHelper.CreateInterior(bundleNumber, 0, modelName, null);
		interiorObject = GOHelper.GetComponent<InteriorObject>(go);
		Identity id = GOHelper.GetComponent<Identity>(go);
		id.instanceID = interiorID;
	}

	public GameObject GetGameObject()
	{
		return interiorObject != null ? interiorObject.gameObject : null;
	}

	public CData.GridByteData GetIndoorGridData(out Vector2 gridSize)
	{
		gridSize = interiorObject.gridSize;
		return interiorObject.gridData;
	}

	public CData.GridByteData GetIndoorEdgeData(out Vector2 edgeSize)
	{
		edgeSize = interiorObject.edgeSize;
		return interiorObject.edgeData;
	}

	public virtual void Despawn()
	{
		if (interiorObject != null)
		{
			Object.Destroy(interiorObject.gameObject);
			interiorObject = null;
		}
	}
}
