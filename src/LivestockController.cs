using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// An animal kept in a ranch. It stands on its cell inside the ranch's fence and takes no cells of
/// the grid (the ranch holds them).
/// </summary>
public class LivestockController : OutdoorGridObjectController
{
	LivestockData data;

	public LivestockController(IdentifierType idType, LivestockData data)
	{
		instanceID = new InstanceID(idType, data.AnimalNo);
		this.data = data;
		pData = new PosLogicData(true, data.GridPos, Direction.South);
		pData.SetSizeOffset(new GrSize { Width = 1, Height = 1 }, new Vector2f());
		Spawn();
	}

	public LivestockData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.Animal, -1, data.LivestockRef.Name, data.LivestockRef.ID);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
	}

	protected override void OnSetGridOccupant()
	{
	}

	protected override void OnUnsetGridOccupant()
	{
	}

	public void SetShadow(bool on)
	{
		if (physicalObject == null)
		{
			return;
		}
		foreach (Renderer r in physicalObject.GetComponentsInChildren<Renderer>(true))
		{
			r.shadowCastingMode = on ? ShadowCastingMode.On : ShadowCastingMode.Off;
		}
	}
}
