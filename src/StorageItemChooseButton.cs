using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// A button of a storage item list (the seeds to sow): the item's icon, how many the silo and the
/// barn hold, and the action that dragging it onto the target starts.
/// </summary>
public class StorageItemChooseButton : MonoBehaviour
{
	public ITargetAction action;
	public GameObject target;

	public void SetupStuffItem(Stuff stuffRef)
	{
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		int count = avatar.SeedStorage.FindItemByRefID(stuffRef.ID) + avatar.StuffStorage.FindItemByRefID(stuffRef.ID);
		transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(stuffRef.Name);
		transform.Find("Count").GetComponent<UILabel>().text = count.ToNumberString();
	}
}
