using System;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// A factory building on the field. A mark over it shows while one of its products is finished
/// and waits to be collected.
/// </summary>
public class FactoryController : OutdoorGridObjectController
{
	FactoryData data;
	GameObject completeMark;

	public FactoryController(FactoryData data)
	{
		instanceID = new InstanceID(IdentifierType.Factory, data.FactoryID);
		this.data = data;
		pData = new PosLogicData(true, data.GridPos, data.Direction);
		pData.SetSizeOffset(data.FactoryRef.Area, data.FactoryRef.PivotOffset);
	}

	protected override GridOccupants Occupant
	{
		get { return GridOccupants.Building; }
	}

	public FactoryData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.Factory, data.FactoryRef.BundleNumber, data.FactoryRef.Name, data.FactoryRef.ID);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
		GOHelper.GetComponent<FactoryActionSelect>(physicalObject.gameObject);
		ResetProductState();
	}

	public void AddCompleteProduct()
	{
		ResetProductState();
	}

	/// <summary>
	/// Shows the mark while a product is finished, and checks again when the next one finishes.
	/// </summary>
	public void ResetProductState()
	{
		if (physicalObject == null)
		{
			return;
		}
		DateTime now = ManagerBase<NetworkManager>.Instance.Now;
		DateTime nextFinish = DateTime.MaxValue;
		bool complete = false;
		FactoryProductData products = ManagerBase<DataManager>.Instance.GetFactoryProduct(data.FactoryID);
		if (products != null)
		{
			foreach (FactoryProduct product in products.Products)
			{
				if (product.FinishAt <= now)
					complete = true;
				else if (product.FinishAt < nextFinish)
					nextFinish = product.FinishAt;
			}
		}

		if (complete && completeMark == null)
		{
			completeMark = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "ICON_3D_Complete", physicalObject.transform);
		}
		else if (!complete && completeMark != null)
		{
			UnityEngine.Object.Destroy(completeMark);
			completeMark = null;
		}

		TraitTimeTrigger trigger = GOHelper.GetComponent<TraitTimeTrigger>(physicalObject.gameObject);
		trigger.StopAll();
		if (nextFinish != DateTime.MaxValue)
		{
			trigger.Run(nextFinish, GOAction.New(physicalObject.gameObject).OnLive(ResetProductState));
		}
	}
}
