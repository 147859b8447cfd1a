using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// A button of a storage item list (the seeds to sow, the feed of an animal): the item's icon,
/// how many the silo and the barn hold, and the action that dragging it onto the target starts.
/// </summary>
public class StorageItemChooseButton : MonoBehaviour
{
	public ITargetAction action;
	public GameObject target;

	public void SetupStuffItem(Stuff stuffRef)
	{
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		SetupQty1(stuffRef, avatar.SeedStorage.FindItemByRefID(stuffRef.ID) + avatar.StuffStorage.FindItemByRefID(stuffRef.ID));
	}

	public void SetupQty1(Stuff stuffRef, int qty)
	{
		transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(stuffRef.Name);
		transform.Find("Qtys").GetComponent<UILabel>().text = qty.ToNumberString();
	}

	/// <summary>
	/// While dragged only the icon shows.
	/// </summary>
	public void SwitchToDragView()
	{
		transform.Find("BG").gameObject.SetActive(false);
		transform.Find("Qtys").gameObject.SetActive(false);
	}
}
