using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// A farm field. Its crop grows as a model on the field while the data holds a crop; a mark shows
/// whether a friend has helped the crop or whether it still waits for help.
/// </summary>
public class FarmController : OutdoorGridObjectController
{
	FarmData data;
	GameObject cropObject;
	GameObject helpedMark;
	GameObject needHelpMark;

	public FarmController(FarmData data)
	{
		instanceID = new InstanceID(IdentifierType.Farm, data.FarmID);
		this.data = data;
		pData = new PosLogicData(true, data.GridPos, data.Direction);
		pData.SetSizeOffset(data.FarmRef.Area, data.FarmRef.PivotOffset);
	}

	protected override GridOccupants Occupant
	{
		get { return GridOccupants.Farm; }
	}

	public FarmData GetData()
	{
		return data;
	}

	public PhysicalObject GetObject()
	{
		return physicalObject;
	}

	public GameObject GetCropObject()
	{
		return cropObject;
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.FieldDeco, data.FarmRef.BundleNumber, data.FarmRef.Exterior, data.FarmRef.ID);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
		GOHelper.GetComponent<FarmActionSeed>(physicalObject.gameObject);
		GOHelper.GetComponent<FarmActionSelect>(physicalObject.gameObject);
		GOHelper.GetComponent<FarmActionHarvest>(physicalObject.gameObject);
		GOHelper.GetComponent<FarmActionWater>(physicalObject.gameObject);
		if (data.HasCrop())
		{
			SeedCrop();
		}
		SetHelpedUser();
		SetNeedHelp();
	}

	protected override void OnFree()
	{
		HarvestCrop();
		base.OnFree();
	}

	/// <summary>
	/// Shows the model of the crop that the data holds, in place of any earlier one.
	/// </summary>
	public void SeedCrop()
	{
		HarvestCrop();
		if (physicalObject == null || !data.HasCrop())
		{
			return;
		}
		cropObject = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.Prop, "Crop_" + data.CropRef.ID, physicalObject.transform);
	}

	public void HarvestCrop()
	{
		if (cropObject != null)
		{
			Object.Destroy(cropObject);
			cropObject = null;
		}
	}

	/// <summary>
	/// The helped mark shows while a friend's help is on the crop.
	/// </summary>
	public void SetHelpedUser()
	{
		SetMark(ref helpedMark, "ICON_3D_Helped", data.HasCrop() && data.HelperId != 0);
	}

	/// <summary>
	/// The need-help mark shows while a crop grows that no friend has helped yet.
	/// </summary>
	public void SetNeedHelp()
	{
		SetMark(ref needHelpMark, "ICON_3D_NeedHelp", data.HasCrop() && !data.CanHavest() && data.HelperId == 0);
	}

	void SetMark(ref GameObject mark, string prefabName, bool show)
	{
		if (show && mark == null && physicalObject != null)
		{
			mark = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, prefabName, physicalObject.transform);
		}
		else if (!show && mark != null)
		{
			Object.Destroy(mark);
			mark = null;
		}
	}
}
