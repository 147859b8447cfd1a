using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// Tells that the silo or the barn is full; "Child/Upgrade" opens the storage upgrade, "Child/Close"
/// only closes.
/// </summary>
public class StorageFullWidget : PopupBaseType1
{
	public StuffType storageType = StuffType.Barn;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		viewTransform.Find("Message").GetComponent<UILabel>().text = StringUtil.GetUIString("StorageFull_" + storageType);
	}

	public void OnClickUpgrade()
	{
		if (!IsExpanded())
		{
			return;
		}
		Hide();
		ManagerBase<UIManager>.Instance.ChangeToGUIView<StorageUpgradeWidget>("StorageUpgrade Widget", GUIViewOption.Default, widget => widget.isSeed = storageType == StuffType.Silo);
	}

	public void OnClickClose()
	{
		if (IsExpanded())
		{
			Hide();
		}
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
