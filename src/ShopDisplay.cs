using UnityEngine;

/// <summary>
/// A display stand in a shop: it shows the model of the furniture with refId (none while 0).
/// </summary>
public class ShopDisplay : MonoBehaviour
{
	public int refId;

	GameObject model;

	public void SetItem(int furnitureRefID)
	{
		if (model != null)
		{
			Destroy(model);
			model = null;
		}
		refId = furnitureRefID;
		if (refId != 0)
		{
			QuavaRix.Blueprint.Furniture furniture = BlueprintStorage.Instance.Tables.Furniture[refId];
			model = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.Furniture, furniture.BundleNumber, furniture.Name, transform);
		}
	}
}
