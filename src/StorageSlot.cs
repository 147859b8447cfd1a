using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// A cell of the storage widget's list (StorageCellData): the item's icon, name and count. A click
/// shows the item's tooltip, or in package mode picks the item for the package.
/// </summary>
public class StorageSlot : UIReuseScrollViewCell
{
	StorageCellData data;

	public override void UpdateData(IReuseCellData cellData)
	{
		data = cellData as StorageCellData;
		Stuff stuff = data.StorageType == StorageType.Ticket ? null : BlueprintStorage.Instance.Tables.Stuff[data.RefID];
		transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(data.TextureName);
		transform.Find("Name").GetComponent<UILabel>().text = stuff != null ? stuff.L10N().ExtName : data.TextureName;
		transform.Find("Count").GetComponent<UILabel>().text = data.TotalCount.ToNumberString();
	}

	void OnClick()
	{
		StorageWidget storage = NGUITools.FindInParents<StorageWidget>(gameObject);
		if (data.PackageMode)
		{
			storage.UpdatePackageItem(data);
		}
		else
		{
			storage.ShowTooltip(transform, data.RefID, data.StorageType);
		}
	}
}
