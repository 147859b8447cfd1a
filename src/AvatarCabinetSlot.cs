/*
 * Recycled scroll view cell for one closet cabinet item. UpdateData stores the cell's data and
 * redraws it: an empty cell hides its icon and decoration. Otherwise it shows the equipment icon,
 * a count above one, and a "new" badge taken from the player's local list for the item's socket.
 * Dropping onto a cloth slot or the bag frame runs MoveBag, which clears the badge, saves the
 * shortened list and passes the item id to the cabinet widget.
 */
using UnityEngine;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;


public class AvatarCabinetSlot : UIReuseScrollViewCell
{
	public UITexture iconTexture;
	public UILabel itemCount;

	private ClosetCabinetItemData equipCellData;
	public int itemRefId;
	public int index;
	public bool waitForTooltip = false;

	private List<int> newList;
	private Transform viewT;

	public ClosetCabinetItemData GetData()
	{
		return equipCellData;
	}

	public override void UpdateData(IReuseCellData cellData)
	{
		// The cell data must be a ClosetCabinetItemData; otherwise the cast yields null and
		// reading Index throws.
		equipCellData = cellData as ClosetCabinetItemData;
		index = equipCellData.Index;
		UpdateView();
	}

	private void UpdateView()
	{
		viewT = transform.Find("Frame/Deco");

		// An empty cell hides the frame with alpha 0 but keeps itemRefId from earlier data, since
		// cells are reused.
		if (equipCellData.Data == null)
		{
			viewT.gameObject.SetActive(false);
			iconTexture.gameObject.SetActive(false);
			transform.Find("Frame").GetComponent<UISprite>().alpha = 0;
			transform.Find("Frame").GetComponent<UISprite>().spriteName = "StitchBoxBrown";
		}
		else
		{
			viewT.gameObject.SetActive(true);
			iconTexture.gameObject.SetActive(true);
			itemRefId = equipCellData.Data.EquipmentRef;
			iconTexture.mainTexture = ResourceHelper.GetEquipmentIconTextureById(itemRefId);
			// Single items show no number.
			if (equipCellData.Data.ItemCount > 1)
			{
				itemCount.text = equipCellData.Data.ItemCount.ToString();
			}
			else
			{
				itemCount.text = string.Empty;
			}
			transform.Find("Frame").GetComponent<UISprite>().alpha = 1;
			UpdateNewIcon();
		}
	}	

	public void DragEnd(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		AvatarClothSlot slot = obj.GetComponent<AvatarClothSlot>();
		if (slot != null || obj.name.Equals("BagFrame"))
		{
			MoveBag();
		}
	}
	
	/// <summary>
	/// Body and head-accessory sockets have their own lists, and every other socket uses the
	/// body-accessory list. newList is kept so MoveBag can edit the same list.
	/// </summary>
	private void UpdateNewIcon()
	{
		QuavaRix.Blueprint.Equipment reft = BlueprintStorage.Instance.Tables.Equipment[itemRefId];
		if (reft.Socket == Socket.Body)
		{
			newList = ManagerBase<DataManager>.Instance.GetLocal().GetListData<int>(PlayerLocalData.Key.List_NewBodyCloth);
		}
		else if (reft.Socket == Socket.HeadAcc)
		{
			newList = ManagerBase<DataManager>.Instance.GetLocal().GetListData<int>(PlayerLocalData.Key.List_NewHeadAcc);
		}
		else
		{
			newList = ManagerBase<DataManager>.Instance.GetLocal().GetListData<int>(PlayerLocalData.Key.List_NewBodyAcc);
		}
		viewT.Find("New").gameObject.SetActive(newList != null && newList.Contains(itemRefId));
	}

	public void OnPressItemSlot()
	{
		(ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Equipment") as TooltipEquipment).UpdateView(itemRefId, transform, TooltipEquipment.ActionMode.None, false);
	}

	public void OnReleaseItemSlot()
	{
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Equipment");
	}

	public void MoveBag()
	{
		if (equipCellData.Data == null)
		{
			return;
		}
		// Removes the id and writes the list back under the same socket key that UpdateNewIcon
		// chose.
		if (newList != null && newList.Contains(itemRefId))
		{
			newList.Remove(itemRefId);
			QuavaRix.Blueprint.Equipment reft = BlueprintStorage.Instance.Tables.Equipment[itemRefId];
			if (reft.Socket == Socket.Body)
			{
				ManagerBase<DataManager>.Instance.GetLocal().SetListData<int>(PlayerLocalData.Key.List_NewBodyCloth, newList);
			}
			else if (reft.Socket == Socket.HeadAcc)
			{
				ManagerBase<DataManager>.Instance.GetLocal().SetListData<int>(PlayerLocalData.Key.List_NewHeadAcc, newList);
			}
			else
			{
				ManagerBase<DataManager>.Instance.GetLocal().SetListData<int>(PlayerLocalData.Key.List_NewBodyAcc, newList);
			}
		}
		// viewT is only assigned in UpdateView, so this relies on UpdateData having run first.
		viewT.Find("New").gameObject.SetActive(false);
        ClosetCabinetWidget cabinetWidget = ManagerBase<WidgetManager>.Instance.GetWidget<ClosetCabinetWidget>("Closet Cabinet Widget");
        if (cabinetWidget != null)
        {
            cabinetWidget.OnClickCabinetItem(itemRefId);
        }
    }
}
