/// <summary>
/// A cell of the prop store's exchange grid: what kind of item it sells, the item and the reward
/// ref it is traded for, and whether it is the selected cell.
/// </summary>
public class StoreItemData : IReuseCellData
{
	public StoreItemData(int index, StoreItemType storeItemType, int itemRefId, int rewardItemId, bool selected)
	{
		Index = index;
		StoreItemType = storeItemType;
		ItemRefId = itemRefId;
		RewardItemId = rewardItemId;
		Selected = selected;
	}

	public int Index { get; set; }
	public StoreItemType StoreItemType { get; private set; }
	public int ItemRefId { get; private set; }
	public int RewardItemId { get; private set; }
	public bool Selected { get; set; }
}
