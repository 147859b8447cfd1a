/*
 * Fills a reusable scroll-view cell from a StoreItemData. It picks the icon loader by item type,
 * shows the selected mark, and labels the exchange quantity found by a linear scan of the
 * ThemeShopExchange table. Slot and exchange clicks are forwarded to the nearest parent
 * PropStoreWidget.
 */
using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// One item of a theme shop: its icon, whether it is the one picked, and "Child/Exchange", which
/// trades for it through the shop's exchange record.
/// </summary>
public class PropStoreSlot : UIReuseScrollViewCell
{
	public StoreItemData itemData;

	public override void UpdateData(IReuseCellData cellData)
	{
		itemData = cellData as StoreItemData;
		Texture icon;
		switch (itemData.StoreItemType)
		{
			case StoreItemType.ARTIFACT:
				icon = ResourceHelper.GetFieldDecoIconTextureById(itemData.ItemRefId);
				break;
			case StoreItemType.TICKET:
				icon = ResourceHelper.GetTicketIconTextureById(itemData.ItemRefId);
				break;
			// Any type other than ARTIFACT or TICKET falls back to the specialty texture.
			default:
				icon = ResourceHelper.GetSpecialtyTextureById(itemData.ItemRefId);
				break;
		}
		transform.Find("Child/Icon").GetComponent<UITexture>().mainTexture = icon;
		transform.Find("Child/Selected").gameObject.SetActive(itemData.Selected);

		// The table is scanned again on every update and every exchange click, so its cost grows
		// with the number of exchange records.
		ThemeShopExchange exchange = FindExchange();
		transform.Find("Child/Exchange/Count").GetComponent<UILabel>().text = exchange != null ? exchange.ItemQty.ToString() : string.Empty;
	}

	private ThemeShopExchange FindExchange()
	{
		foreach (ThemeShopExchange exchange in BlueprintStorage.Instance.Tables.ThemeShopExchange.Records.Values)
		{
			// The first record matching both ItemID and RewardItemID wins. With no match the count
			// label is left blank and OnClickExchange does nothing.
			if (exchange.ItemID == itemData.ItemRefId && exchange.RewardItemID == itemData.RewardItemId)
			{
				return exchange;
			}
		}
		return null;
	}

	public void OnClickSlot()
	{
		NGUITools.FindInParents<PropStoreWidget>(gameObject).OnClickStoreItemSlot(itemData);
	}

	public void OnClickExchange()
	{
		ThemeShopExchange exchange = FindExchange();
		if (exchange != null)
		{
			NGUITools.FindInParents<PropStoreWidget>(gameObject).OnClickExchange(exchange.ID, gameObject);
		}
	}
}
