using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// The fishing floats the player holds, one button per float ("Child/Buttons/{refId}") with its
/// count; a float dragged from its button onto the water casts it. Floats the player lacks are
/// greyed.
/// </summary>
public class FishingRodWidget : PopupBaseType1
{
	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		StorageStuffData stuffStorage = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage;
		foreach (int refId in BlueprintStorage.Instance.Tables.FishingFloat.Records.Keys)
		{
			Transform button = viewTransform.Find("Buttons/" + refId);
			if (button == null)
			{
				continue;
			}
			int count = stuffStorage.FindItemByRefID(refId);
			button.Find("Count").GetComponent<UILabel>().text = count.ToNumberString();
			button.GetComponent<TButtonEnabler>().enableButton = count > 0;
			button.GetComponent<StorageItemChooseButton>().action = new FishingFloatThrowDrag(attachTarget.gameObject, refId);
			button.GetComponent<StorageItemChooseButton>().target = attachTarget.gameObject;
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
