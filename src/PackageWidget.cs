using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// A package: written on the player's cell in a resident's town with a message and some of one
/// storage item, or read with the item that the reader collects. The item is picked in the
/// storage widget in package mode, which hands it back through EnableView.
/// </summary>
public class PackageWidget : PopupBaseType1
{
	private bool writeMode;
	private int packageNo;
	private PackageDetail detail;

	private StorageCellData item;
	private int itemCount;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	public void SetWriteMode()
	{
		writeMode = true;
		detail = null;
		item = null;
		itemCount = 0;
		SetDirtyView();
	}

	public void SetReadMode(int packageNo, PackageDetail detail)
	{
		writeMode = false;
		this.packageNo = packageNo;
		this.detail = detail;
		SetDirtyView();
	}

	protected override void OnUpdateView()
	{
		viewTransform.Find("Write").gameObject.SetActive(writeMode);
		viewTransform.Find("Read").gameObject.SetActive(!writeMode);
		if (writeMode)
		{
			viewTransform.Find("Write/Input").GetComponent<UIInput>().value = string.Empty;
			UpdateItemView();
			return;
		}
		viewTransform.Find("Read/Sender").GetComponent<UILabel>().text = detail.SenderNickname;
		viewTransform.Find("Read/Text").GetComponent<UILabel>().text = detail.Text;
		viewTransform.Find("Read/Item/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(detail.ItemRef);
		viewTransform.Find("Read/Item/Count").GetComponent<UILabel>().text = detail.ItemCount.ToString();
	}

	private void UpdateItemView()
	{
		Transform view = viewTransform.Find("Write/Item");
		view.Find("Icon").gameObject.SetActive(item != null);
		view.Find("Count").GetComponent<UILabel>().text = item != null ? itemCount.ToString() : string.Empty;
		viewTransform.Find("Write/SendButton").GetComponent<TButtonEnabler>().enableButton = item != null && itemCount > 0;
		if (item != null)
		{
			view.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(item.TextureName);
		}
	}

	/// <summary>
	/// Opens the storage to pick the item; the package view waits hidden meanwhile.
	/// </summary>
	public void OnClickSelectItem()
	{
		if (!IsExpanded())
		{
			return;
		}
		StorageWidget storage = ManagerBase<WidgetManager>.Instance.GetWidget<StorageWidget>("Storage Widget");
		storage.isPackageMode = true;
		storage.packageSlotData = item;
		viewTransform.gameObject.SetActive(false);
		storage.Show();
	}

	/// <summary>
	/// The storage widget closed: with the picked item, or null when the pick was cancelled.
	/// </summary>
	public void EnableView(StorageCellData selected)
	{
		viewTransform.gameObject.SetActive(true);
		if (selected != null)
		{
			// The storage's pick holds how many go (UsedCount), set by its plus and minus.
			item = selected;
			itemCount = selected.UsedCount;
		}
		UpdateItemView();
	}

	public void OnClickPlus()
	{
		if (item != null && itemCount < Mathf.Min(BlueprintStorage.Instance.GetConstantInt(ConstantType.PackageItemCountMax), item.TotalCount))
		{
			itemCount++;
			UpdateItemView();
		}
	}

	public void OnClickMinus()
	{
		if (item != null && itemCount > 1)
		{
			itemCount--;
			UpdateItemView();
		}
	}

	public void OnClickSend()
	{
		if (!IsExpanded() || item == null || itemCount <= 0)
		{
			return;
		}
		string text = viewTransform.Find("Write/Input").GetComponent<UIInput>().value.Trim();
		Grid grid = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter().currentGrid;
		NetworkHelper.SendPackageAdd(text, item.RefID, (short)itemCount, new GrPos { X = (short)grid.GridX, Y = (short)grid.GridY });
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	public void OnClickCollect()
	{
		if (!IsExpanded())
		{
			return;
		}
		NetworkHelper.SendPackageCollect(packageNo, detail.SenderID, 0, GOAction.New(gameObject).OnLive(() => ManagerBase<UIManager>.Instance.ChangeToBasicState()));
	}

	public void OnClickRemove()
	{
		if (IsExpanded())
		{
			NetworkHelper.SendPackageRemove(packageNo, () => ManagerBase<UIManager>.Instance.ChangeToBasicState());
		}
	}

	public void OnClickClose()
	{
		if (IsExpanded())
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
