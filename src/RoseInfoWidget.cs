using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The rose ticket market (HUD 3-Rose, a profile's rose button): the rose tickets held, and one
/// slot a RoseTicketShop row, which buys its tickets for crystals or sells them for crystals.
/// </summary>
public class RoseInfoWidget : PopupBaseType1
{
	public GameObject slotPrefab;
	public UIGrid slotGrid;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		TicketData tickets = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket;
		viewTransform.Find("Title").GetComponent<UILabel>().text = StringUtil.GetUIString("Title_RoseInfo");
		viewTransform.Find("Stock").GetComponent<UILabel>().text = tickets.FindItemByRefType(TicketType.Rose).ToNumberString();

		// The rows do not change: their slots are made once, numbered from 1, and only their
		// buttons follow the tickets held.
		bool made = slotGrid.transform.childCount > 0;
		int slotCount = 1;
		foreach (RoseTicketShop row in BlueprintStorage.Instance.Tables.RoseTicketShop.Records.Values)
		{
			Transform slot = made ? slotGrid.transform.Find(slotCount.ToString()) : MakeSlot(row, slotCount);
			bool buy = row.ExchangeType == RoseShopExchangeType.CrystalToTicket;
			// Too few roses disable a sale; a crystal price keeps the button on and sends the
			// player to the crystal shop on click instead.
			slot.Find("Button").GetComponent<TButtonEnabler>().enableButton = buy || tickets.HasItem(row.Ticket.ItemRef, row.Ticket.Count);
			slotCount++;
		}
		slotGrid.Reposition();
	}

	private Transform MakeSlot(RoseTicketShop row, int index)
	{
		GameObject slot = NGUITools.AddChild(slotGrid.gameObject, slotPrefab);
		slot.name = index.ToString();
		bool buy = row.ExchangeType == RoseShopExchangeType.CrystalToTicket;
		slot.transform.Find("Count").GetComponent<UILabel>().text = row.Ticket.Count.ToNumberString();
		slot.transform.Find("Price").GetComponent<UILabel>().text = row.Crystal.ToNumberString();
		slot.transform.Find("Button/Label").GetComponent<UILabel>().text = StringUtil.GetUIString(buy ? "RoseInfo_Buy" : "RoseInfo_Sell");
		EventDelegate.Set(slot.transform.Find("Button").GetComponent<UIButton>().onClick, () => OnClickSlot(row, slot.transform));
		if (buy)
		{
			// Crystal purchases use a double click button so one tap does not spend crystals.
			GOHelper.GetComponent<TDoubleClickButton>(slot.transform.Find("Button").gameObject);
		}
		return slot.transform;
	}

	private void OnClickSlot(RoseTicketShop row, Transform slot)
	{
		if (!IsExpanded())
		{
			return;
		}
		if (row.ExchangeType != RoseShopExchangeType.CrystalToTicket)
		{
			NetworkHelper.SendRoseTicketSell(row.Ticket.ItemRef, row.Ticket.Count, slot, GOAction.New(gameObject).OnLive(ForceUpdateView));
			return;
		}
		if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal < row.Crystal)
		{
			ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
			return;
		}
		NetworkHelper.SendRoseTicketBuy(row.ID, result => ForceUpdateView());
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
