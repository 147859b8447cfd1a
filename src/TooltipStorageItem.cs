using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// Tooltip for an item of one of the storages, beside the slot that was pressed: its name (and a
/// ticket's description), how many the player holds (unless hidden) and, when asked for, the time
/// a crop takes to grow. It closes once the slot is gone.
/// </summary>
public class TooltipStorageItem : PopupBaseTooltip
{
	private Transform target;
	private int refID;
	private StorageType storageType;
	private bool showCount;
	private bool onShowCooldown;

	public void UpdateView(int refID, Transform target, StorageType storageType, bool onShowCooldown = false)
	{
		this.Open(refID, target, storageType, true, onShowCooldown);
	}

	public void UpdateViewHideCount(int refID, Transform target, StorageType storageType, bool onShowCooldown = false)
	{
		this.Open(refID, target, storageType, false, onShowCooldown);
	}

	private void Open(int refID, Transform target, StorageType storageType, bool showCount, bool onShowCooldown)
	{
		this.refID = refID;
		this.target = target;
		this.storageType = storageType;
		this.showCount = showCount;
		this.onShowCooldown = onShowCooldown;

		SetupViewTransform(transform.Find("Child"));
		SetDirtyView();
		Expand();
	}

	protected override void OnUpdateView()
	{
		string name = string.Empty;
		string desc = string.Empty;
		int haveCount = 0;
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		switch (this.storageType)
		{
		case StorageType.Crop:
		case StorageType.Stuff:
			Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[this.refID];
			name = stuff != null ? stuff.L10N().ExtName : name;
			// A crop given as stuff (a mail's seeds) is counted in the silo, where it is kept.
			haveCount = this.storageType == StorageType.Crop || (stuff != null && stuff.Type == StuffType.Silo) ? avatar.SeedStorage.FindItemByRefID(this.refID) : avatar.StuffStorage.FindItemByRefID(this.refID);
			break;
		case StorageType.Equipment:
			Equipment equipment = BlueprintStorage.Instance.Tables.Equipment[this.refID];
			name = equipment != null ? equipment.L10N().ExtName : name;
			break;
		case StorageType.Furniture:
			Furniture furniture = BlueprintStorage.Instance.Tables.Furniture[this.refID];
			name = furniture != null ? furniture.L10N().ExtName : name;
			haveCount = avatar.FurnitureStorage.FindItemByRefID(this.refID);
			break;
		case StorageType.Ticket:
			Ticket ticket = BlueprintStorage.Instance.Tables.Ticket[this.refID];
			if (ticket != null)
			{
				name = ticket.L10N().ExtName;
				desc = ticket.L10N().Desc;
			}
			haveCount = avatar.Ticket.FindItemByRefID(this.refID);
			break;
		}

		viewTransform.Find("Name").GetComponent<UILabel>().text = name;
		viewTransform.Find("Desc").GetComponent<UILabel>().text = desc;
		viewTransform.Find("Sub/Have").gameObject.SetActive(this.showCount);
		viewTransform.Find("Sub/Have").GetComponent<UILabel>().text = "x" + haveCount.ToNumberString();

		// Only crops have a time to show: the time they take to grow, in minutes.
		Crop crop = this.onShowCooldown && this.storageType == StorageType.Crop ? BlueprintStorage.Instance.Tables.Crop[this.refID] : null;
		viewTransform.Find("Sub/Time").gameObject.SetActive(crop != null);
		if (crop != null)
		{
			viewTransform.Find("Sub/Time").GetComponent<UILabel>().text = StringUtil.GetFullTimeSpanString(System.TimeSpan.FromMinutes(crop.CoolTime));
		}

		if (this.target != null)
		{
			transform.position = this.target.position;
		}
	}

	protected override void OnUpdateState()
	{
		if (this.target == null || !this.target.gameObject.activeInHierarchy)
		{
			Hide();
		}
	}
}
