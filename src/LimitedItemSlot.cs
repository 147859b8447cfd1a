/*
 * Fills one offer row: it finds the offer's sale item in the avatar's payment event list and the
 * player's buy count for this slot, then sets the count label, the button's enabled state and its
 * label to a price or a paid note. The sale item found here is kept for GetPrice and OnClickBuy,
 * so a click does nothing until UpdateSlot has found one.
 */
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// One offer of a limited-item event: how many the player bought of its limit, and its in-game
/// price. The buy button buys one when the player has the money, else opens that money's shop.
/// </summary>
public class LimitedItemSlot : MonoBehaviour
{
	private SpecialItemEventSlot slot;
	private SaleItem saleItem;

	public void UpdateSlot(SpecialItemEventSlot slot, UIScrollView scrollView, int specialItemEventRef)
	{
		this.slot = slot;
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		saleItem = avatar.PaymentEventList.Find(a => a.Category == SaleItemCategory.SpecialItemEventSlot && a.ID == slot.SaleItemRef);

		short buyCount = 0;
		if (avatar.AvatarSpecialItemEventList != null)
		{
			AvatarSpecialItemEvent avatarEvent = avatar.AvatarSpecialItemEventList.Find(a => a.SpecialItemEventRef == specialItemEventRef);
			AvatarSpecialItemEventSlot avatarSlot = avatarEvent != null && avatarEvent.SlotList != null ? avatarEvent.SlotList.Find(a => a.Slot == slot.Slot) : null;
			// A missing event, slot list or slot all count as nothing bought.
			buyCount = avatarSlot != null ? avatarSlot.BuyCount : (short)0;
		}
		// The limit is reached once the count meets it, e.g. limit 3 and 3 bought.
		bool isOver = slot.PurchaseCount <= buyCount;

		transform.Find("Count").GetComponent<UILabel>().text = StringUtil.GetUIString("Event_BuyCount", buyCount.ToString(), slot.PurchaseCount.ToString());
		transform.Find("Button").GetComponent<TButtonEnabler>().enableButton = !isOver && saleItem != null;
		transform.Find("Button/Label").GetComponent<UILabel>().text = isOver ? StringUtil.GetUIString("BTN_Paid") : GetPrice();

		foreach (BoxCollider2D box in GetComponentsInChildren<BoxCollider2D>(true))
		{
			// Lets drags that start on the row's colliders scroll the list.
			GOHelper.GetComponent<UIDragScrollView>(box.gameObject).scrollView = scrollView;
		}
	}

	private string GetPrice()
	{
		if (saleItem == null)
		{
			return string.Empty;
		}
		// Shows the first nonzero cost in the order coin, heart, crystal; crystal is shown even
		// when it is zero.
		if (saleItem.CostCoin > 0)
		{
			return saleItem.CostCoin.ToNumberString();
		}
		if (saleItem.CostHeart > 0)
		{
			return saleItem.CostHeart.ToNumberString();
		}
		return saleItem.CostCrystal.ToNumberString();
	}

	public void OnClickBuy()
	{
		if (saleItem == null)
		{
			return;
		}
		AvatarMoneyData money = ManagerBase<DataManager>.Instance.GetMyAvatar().Money;
		// Checks each money in turn and answers only the first shortfall; the buy request goes out
		// only when all three cover their cost.
		if (money.Coin < saleItem.CostCoin)
		{
			ManagerBase<UIManager>.Instance.ShowCoinShopWidget();
		}
		else if (money.Heart < saleItem.CostHeart)
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughHeart");
		}
		else if (money.Crystal < saleItem.CostCrystal)
		{
			ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
		}
		else
		{
			NetworkHelper.SendSpecialItemEventBuy(saleItem.ID);
		}
	}
}
