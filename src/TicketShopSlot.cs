/*
 * Fills one ticket shop slot from a TicketShopItem record: the reward ticket's icon, count and
 * name, plus a price button in either a cost ticket or crystals. The ticket price takes precedence
 * when both are set. When the player is short of tickets, the label turns red and the button is
 * disabled. When they are short of crystals, only the label turns red, and OnClickBuy then sends
 * them to the diamond shop. Buying disables the button and sends the purchase request with the
 * slot's screen position and the follow-up callback.
 */
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;
using Core;

public class TicketShopSlot : MonoBehaviour {

	private TicketShopItem slot;
	/// <summary>
	/// Callback passed through to the purchase request; it is set only when the slot holds a
	/// ticket.
	/// </summary>
	private Action nextFunc;
	
	public void UpdateSlot(TicketShopItem slot, int index, Action nextFunc)
	{
		// A record without a ticket leaves the slot unset; OnClickBuy then ignores the click.
		if(slot.Ticket == null)
			return;
		
		this.slot = slot;
		this.nextFunc = nextFunc;
		
		Transform itemTransform = transform.Find("Child/Item");
		// The texture name combines the shop type with a two-digit index, so index 3 gives the
		// shop type followed by "03".
		itemTransform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetEventTicketTexture(slot.ShopType.ToString() + index.ToString("D2"), slot.ShopType == TicketShopType.Lightning ? -1 : 0);
		itemTransform.Find("Icon/Count").GetComponent<UILabel>().text = slot.Ticket.Count.ToNumberString();
		Ticket ticketRef = BlueprintStorage.Instance.Tables.Ticket[slot.Ticket.ItemRef];
		itemTransform.Find("Label").GetComponent<UILabel>().text = ticketRef.L10N().ExtName;
		
		// A ticket price needs both an ID and a positive quantity. If neither price is set, the
		// button keeps whatever state the prefab had.
		if(slot.CostTicket > 0 && slot.CostTicketQty > 0)
		{
			Ticket costTicketRef = BlueprintStorage.Instance.Tables.Ticket[slot.CostTicket];
			Texture costTicketIconTexture = ResourceHelper.GetTicketIconTextureByTicketRef(costTicketRef);
			
			transform.Find("Child/Button/Icon").GetComponent<UITexture>().mainTexture = costTicketIconTexture;
			transform.Find("Child/Button/Icon/Value").GetComponent<UILabel>().text = slot.CostTicketQty.ToString();
						
			TicketData costTicket = DataManager.Instance.GetMyAvatar().Ticket;
			// Counts as zero when the avatar has no ticket data or holds none of the cost ticket.
			int myCostTicketCount = (costTicket == null || costTicket.GetItem(costTicketRef.ID) == null) ? 0 : costTicket.GetItem(costTicketRef.ID).Count;
			
			if(slot.CostTicketQty > myCostTicketCount)
			{
				transform.Find("Child/Button/Icon/Value").GetComponent<UILabel>().color = Color.red;
				transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = false;
			}
			else
			{
				transform.Find("Child/Button/Icon/Value").GetComponent<UILabel>().color = Color.white;
				transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = true;
			}
		}
		else if(slot.CostCrystal > 0)
		{
			transform.Find("Child/Button/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName("Crystal");
			transform.Find("Child/Button/Icon/Value").GetComponent<UILabel>().text = slot.CostCrystal.ToString();
			int crystal = DataManager.Instance.GetMyAvatar().Money.Crystal;
			
			// Stays clickable even without enough crystals, so the click can reach OnClickBuy and
			// redirect to the diamond shop.
			transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = true;
			
			GOHelper.GetComponent<TDoubleClickButton>(transform.Find("Child/Button").gameObject);
			
			if(slot.CostCrystal > crystal)
			{
				transform.Find("Child/Button/Icon/Value").GetComponent<UILabel>().color = Color.red;
			}
			else
			{
				transform.Find("Child/Button/Icon/Value").GetComponent<UILabel>().color = Color.white;
			}
		}
		
	}
	
	public void OnClickBuy()
	{
		if(slot == null)
			return;
		
		if(slot.CostCrystal > 0)
		{
			MyAvatarData avatar = DataManager.Instance.GetMyAvatar();
			if(avatar.Money.Crystal < slot.CostCrystal)
			{
				UIManager.Instance.ShowDiamondShopWidget();
				UIManager.Instance.ChangeToBasicState();
				return;
			}
		}
		
		// Disabled before sending so that repeated taps cannot issue duplicate purchases while the
		// request is in flight.
		transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = false;
		Vector2 centerPos = GUIUtil.UIWorldToUIScreenPoint(transform.position);
		NetworkHelper.SendTicketShopItemBuy(centerPos, slot.ID, nextFunc);
	}
	
}
