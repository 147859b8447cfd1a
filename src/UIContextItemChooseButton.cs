/// <summary>
/// An action button that spends an item of the storages (e.g. the feed of an animal): it shows the
/// item and how many of it the player holds.
/// </summary>
public class UIContextItemChooseButton : UIContextActionButton
{
	public int itemRefID;
	public int mineQty;

	public UIContextItemChooseButton(int itemRefID)
	{
		this.itemRefID = itemRefID;
		this.UpdateItemQty();
	}

	/// <summary>
	/// Counts the item anew in the silo and the barn.
	/// </summary>
	public void UpdateItemQty()
	{
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		this.mineQty = avatar.SeedStorage.FindItemByRefID(this.itemRefID) + avatar.StuffStorage.FindItemByRefID(this.itemRefID);
	}
}
