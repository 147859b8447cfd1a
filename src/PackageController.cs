using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// A package (a bag of items) lying on a cell of the field until its RemoveAt, when it goes away by itself.
/// </summary>
public class PackageController : OutdoorGridObjectController
{
	PackageData data;

	public PackageController(PackageData data)
	{
		instanceID = new InstanceID(IdentifierType.Package, data.PackageID);
		this.data = data;
		pData = new PosLogicData(data.IsOutdoor, data.GridPos, Direction.South);
		pData.SetSizeOffset(new GrSize { Width = 1, Height = 1 }, new Vector2f());
		Spawn();
	}

	protected override GridOccupants Occupant
	{
		get { return GridOccupants.Relic; }
	}

	public PackageData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.Prop, -1, "Package", 0);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
		GOHelper.GetComponent<PackageActionSelect>(physicalObject.gameObject);
		UpdatePackageStatus();
	}

	/// <summary>
	/// Shows the model's child named after the package's state and sets the package to go away at
	/// its RemoveAt.
	/// </summary>
	public void UpdatePackageStatus()
	{
		GameObject go = physicalObject.gameObject;
		for (int i = 0; i < go.transform.childCount; i++)
		{
			Transform child = go.transform.GetChild(i);
			if (System.Enum.IsDefined(typeof(PackageState), child.name))
			{
				child.gameObject.SetActive(child.name == data.State.ToString());
			}
		}

		TraitTimeTrigger trigger = GOHelper.GetComponent<TraitTimeTrigger>(go);
		trigger.StopAll();
		trigger.Run(data.RemoveAt, GOAction.New(go).OnLive(() =>
		{
			ManagerBase<DataManager>.Instance.DelPackage(data.PackageID);
			ManagerBase<PackageManager>.Instance.DestroyController(instanceID);
		}));
	}
}
