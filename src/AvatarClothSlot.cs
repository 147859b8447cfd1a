using UnityEngine;

/// <summary>
/// One cell of the cloth bag in the closet: an item of the bag or the empty drop cell after them.
/// Dragging a bag item onto the wardrobe (a wardrobe slot or "FG") moves it to the cabinet.
/// </summary>
public class AvatarClothSlot : UIReuseScrollViewCell
{
	public UITexture iconTexture;
	public UILabel itemCount;

	private EquipCellDataEx equipCellData;

	public EquipCellDataEx GetData()
	{
		return equipCellData;
	}

	public override void UpdateData(IReuseCellData cellData)
	{
		equipCellData = cellData as EquipCellDataEx;
		UpdateView();
	}

	private void UpdateView()
	{
		Transform deco = transform.Find("Frame/Deco");
		bool empty = equipCellData.Data == null;
		deco.gameObject.SetActive(!empty);
		iconTexture.gameObject.SetActive(!empty);
		transform.Find("Frame").GetComponent<UISprite>().alpha = empty ? 0 : 1;
		if (empty)
		{
			return;
		}

		iconTexture.mainTexture = ResourceHelper.GetEquipmentIconTextureById(equipCellData.Data.EquipmentRef);
		// A count is shown only for stacks of two or more.
		itemCount.text = equipCellData.Data.ItemCount > 1 ? equipCellData.Data.ItemCount.ToString() : string.Empty;
		deco.Find("Equipped").gameObject.SetActive(equipCellData.IsEquipped);
	}

	public void DragEnd(GameObject obj)
	{
		if (obj == null || equipCellData.Data == null)
		{
			return;
		}
		if (obj.GetComponent<AvatarCabinetSlot>() != null || obj.name.Equals("FG"))
		{
			ClosetCabinetWidget cabinetWidget = ManagerBase<WidgetManager>.Instance.GetWidget<ClosetCabinetWidget>("Closet Cabinet Widget");
			if (cabinetWidget != null)
			{
				cabinetWidget.OnClickBagItem(equipCellData);
			}
		}
	}

	public void OnPressItemSlot()
	{
		if (equipCellData.Data != null)
		{
			(ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Equipment") as TooltipEquipment).UpdateView(equipCellData.Data.EquipmentRef, transform, TooltipEquipment.ActionMode.None, false);
		}
	}

	public void OnReleaseItemSlot()
	{
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Equipment");
	}
}
