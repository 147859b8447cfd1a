using UnityEngine;

/// <summary>
/// A shop's room. Its display stands (ShopDisplay, in stand order) show the items the shop has on
/// display.
/// </summary>
public class ShopInteriorController : InteriorController
{
	ShopInteriorData data;

	public ShopInteriorController(ShopInteriorData data)
		: base(data.InteriorID, data.BuildingInteriorRef.BundleNumber, data.BuildingInteriorRef.Exterior + InteriorSuffix)
	{
		this.data = data;
		LoadDisplayItems();
	}

	public ShopInteriorData GetData()
	{
		return data;
	}

	/// <summary>
	/// Puts the shop's display items on the stands, one each in order; stands past the last item
	/// are left empty.
	/// </summary>
	public void LoadDisplayItems()
	{
		ShopData shopData = ManagerBase<DataManager>.Instance.GetBuilding(data.BuildingID) as ShopData;
		ShopDisplay[] stands = GetGameObject().GetComponentsInChildren<ShopDisplay>(true);
		for (int i = 0; i < stands.Length; i++)
		{
			bool has = shopData != null && shopData.DpItems != null && i < shopData.DpItems.Count;
			stands[i].SetItem(has ? shopData.DpItems[i].ItemRef : 0);
		}
	}

	/// <summary>
	/// Plays the effect that shows new items on the stands.
	/// </summary>
	public void PlayFxDP()
	{
		foreach (ShopDisplay stand in GetGameObject().GetComponentsInChildren<ShopDisplay>())
		{
			if (stand.refId != 0)
			{
				ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_Place", stand.transform);
			}
		}
	}
}
