/*
 * Fills one shop slot's item icon, price icon, price label and buy button from either a
 * ticket-shop item or a season-shop slot. When the button is clicked, it sends the matching
 * purchase request. UpdateItemSlot and UpdateSeasonSlot each record their source in a field, and
 * OnClickBuy checks slot first, then seasonSlot, to decide which request to send. A price the
 * avatar can't cover turns the label red. Ticket prices also disable the button, while crystal
 * prices leave it enabled and OnClickBuy opens the diamond shop instead. Season slots also start a
 * coroutine that disables the button once the open season event ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;

public class EventShopSlot : MonoBehaviour
{
    /// <summary>
    /// Set by UpdateItemSlot. UpdateSeasonSlot clears it so that OnClickBuy falls through to the
    /// season branch.
    /// </summary>
    private QuavaRix.Blueprint.TicketShopItem slot = null;
    /// <summary>
    /// Set by UpdateSeasonSlot. UpdateItemSlot does not clear it, so when both are set OnClickBuy
    /// uses slot.
    /// </summary>
    private SeasonShopEventSlot seasonSlot = null;
	
	public void UpdateItemSlot(QuavaRix.Blueprint.TicketShopItem slot)
	{
        this.slot = slot;

        Transform itemSlot = transform.Find("Child/Item/Icon");
        // Only the ticket reward is passed; the other reward arguments are zero or null.
        itemSlot.GetComponent<TItemView>().SetItem(0, 0, 0, null, null, null, null, slot.Ticket);

        // The ticket price takes precedence: the crystal branch runs only when CostTicket or
        // CostTicketQty is not positive. If neither price is set, the button icon, label and
        // enable state are left as they were.
        if (slot.CostTicket > 0 && slot.CostTicketQty > 0)
        {
            QuavaRix.Blueprint.Ticket ticket = BlueprintStorage.Instance.Tables.Ticket[slot.CostTicket];
            Texture texture = ResourceHelper.GetTicketIconTextureByTicketRef(ticket);

            Transform btnSlot = transform.Find("Child/Button/Icon");
            btnSlot.GetComponent<UITexture>().mainTexture = texture;

            Transform qtysSlot = transform.Find("Child/Button/Icon/Value");
            qtysSlot.GetComponent<UILabel>().text = slot.CostTicketQty.ToString();

            TicketData ticketData = DataManager.Instance.GetMyAvatar().Ticket;
            // A missing ticket store or missing entry counts as zero owned. For example, with
            // CostTicketQty 3 and 2 owned, the label turns red and the button is disabled; with 3
            // owned it is white and enabled.
            int count = ticketData == null || ticketData.GetItem(ticket.ID) == null ? 0 : ticketData.GetItem(ticket.ID).Count;
            if (slot.CostTicketQty > count)
            {
                qtysSlot.GetComponent<UILabel>().color = Color.red;
                transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = false;
            }
            else
            {
                qtysSlot.GetComponent<UILabel>().color = Color.white;
                transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = true;
            }
        }
        else if (slot.CostCrystal > 0)
        {
            Texture texture = ResourceHelper.GetItemIconTextureByName("Crystal");

            Transform btnSlot = transform.Find("Child/Button/Icon");
            btnSlot.GetComponent<UITexture>().mainTexture = texture;

            Transform qtysSlot = transform.Find("Child/Button/Icon/Value");
            qtysSlot.GetComponent<UILabel>().text = slot.CostCrystal.ToString();

            // The crystal button stays enabled even when the avatar is short; OnClickBuy handles
            // that case by opening the diamond shop.
            transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = true;

            GOHelper.GetComponent<TDoubleClickButton>(transform.Find("Child/Button").gameObject);

            if (slot.CostCrystal > DataManager.Instance.GetMyAvatar().Money.Crystal)
            {
                qtysSlot.GetComponent<UILabel>().color = Color.red;
            }
            else
            {
                qtysSlot.GetComponent<UILabel>().color = Color.white;
            }

        }
    }

    public void UpdateSeasonSlot(QuavaRix.SeasonShopEventSlot seasonSlot)
    {
        this.seasonSlot = seasonSlot;
        this.slot = null;

        Transform itemSlot = transform.Find("Child/Item/Icon");
        itemSlot.GetComponent<TItemView>().SetItem(seasonSlot.Coin, seasonSlot.Crystal, seasonSlot.Heart, seasonSlot.Stuff, seasonSlot.Equipment, seasonSlot.Furniture, seasonSlot.Artifact, seasonSlot.Ticket);

        // Here the crystal price is checked before the ticket price, the reverse of
        // UpdateItemSlot.
        if (seasonSlot.CostCrystal > 0)
        {
            Texture texture = ResourceHelper.GetItemIconTextureByName("Crystal");

            Transform btnSlot = transform.Find("Child/Button/Icon");
            btnSlot.GetComponent<UITexture>().mainTexture = texture;

            Transform qtysSlot = transform.Find("Child/Button/Icon/Value");
            qtysSlot.GetComponent<UILabel>().text = seasonSlot.CostCrystal.ToString();

            transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = true;

            if (seasonSlot.CostCrystal > DataManager.Instance.GetMyAvatar().Money.Crystal)
            {
                qtysSlot.GetComponent<UILabel>().color = Color.red;
            }
            else
            {
                qtysSlot.GetComponent<UILabel>().color = Color.white;
            }

        }
        else if(seasonSlot.CostTicket != null)
        {
            QuavaRix.Blueprint.Ticket ticket = BlueprintStorage.Instance.Tables.Ticket[seasonSlot.CostTicket.ItemRef];
            Texture texture = ResourceHelper.GetTicketIconTextureByTicketRef(ticket);

            Transform btnSlot = transform.Find("Child/Button/Icon");
            btnSlot.GetComponent<UITexture>().mainTexture = texture;

            Transform qtysSlot = transform.Find("Child/Button/Icon/Value");
            qtysSlot.GetComponent<UILabel>().text = seasonSlot.CostTicket.Count.ToString();

            TicketData ticketData = DataManager.Instance.GetMyAvatar().Ticket;
            int count = ticketData == null || ticketData.GetItem(ticket.ID) == null ? 0 : ticketData.GetItem(ticket.ID).Count;
            if (seasonSlot.CostTicket.Count > count)
            {
                qtysSlot.GetComponent<UILabel>().color = Color.red;
                transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = false;
            }
            else
            {
                qtysSlot.GetComponent<UILabel>().color = Color.white;
                transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = true;
            }
        }

        // Unity cannot start a coroutine on an inactive object, so a slot filled while hidden gets
        // no end-of-event check.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(CheckEventTime());
        }
    }

    /// <summary>
    /// Polls once per frame against server time. If no season event is open when it starts, it
    /// exits without touching the button.
    /// </summary>
    private IEnumerator CheckEventTime()
    {
        SeasonShopEvent season = DataManager.Instance.GetMyAvatar().FindOpendSeasonEvent();
        if (season == null)
        {
            yield break;
        }

        while (NetworkManager.Instance.Now < season.EndAt)
        {
            yield return null;
        }

        transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = false;
    }

    public void OnClickBuy()
    {
        if (this.slot != null)
        {
            if (slot.CostCrystal > 0 && DataManager.Instance.GetMyAvatar().Money.Crystal < slot.CostCrystal)
            {
                UIManager.Instance.ShowDiamondShopWidget();
                UIManager.Instance.ChangeToBasicState();

                return;
            }

            // Disabled before sending so that repeated clicks don't issue another request for the
            // same slot.
            transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = false;

            Vector2 pos = GUIUtil.UIWorldToUIScreenPoint(transform.position);
            NetworkHelper.SendTicketShopItemBuy(pos, slot.ID, null);
        }
        else if (this.seasonSlot != null)
        {
            if (seasonSlot.CostCrystal > 0 && DataManager.Instance.GetMyAvatar().Money.Crystal < seasonSlot.CostCrystal)
            {
                UIManager.Instance.ShowDiamondShopWidget();
                UIManager.Instance.ChangeToBasicState();

                return;
            }

            transform.Find("Child/Button").GetComponent<TButtonEnabler>().enableButton = false;

            Vector2 pos = GUIUtil.UIWorldToUIScreenPoint(transform.position);
            // Undefined is sent when the season slot has no stuff reward; otherwise the stuff's
            // type is looked up in the blueprint table.
            QuavaRix.Blueprint.StuffType stuffType = QuavaRix.Blueprint.StuffType.Undefined;
            if (this.seasonSlot.Stuff != null)
            {
                QuavaRix.Blueprint.Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[this.seasonSlot.Stuff.ItemRef];
                stuffType = stuff.Type;
            }
            NetworkHelper.SendSeasonShopItemBuy(pos, seasonSlot.SeasonShopEventSlotRef, stuffType, null);
        }
    }
}
