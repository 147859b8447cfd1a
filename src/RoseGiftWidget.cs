/*
 * Runs in one of two modes, set before the view redraws. SetWriteMode lets the player choose how
 * many of a rose ticket to leave on their current grid cell. SetReadMode shows a received posy
 * with its sender and count and offers to collect it. OnUpdateView switches between the Write and
 * Read groups and, in write mode, picks the ticket and bounds the count through UpdateCountView.
 * Send, collect and close all return the UI to its basic state.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// A rose gift (posy): some of the player's rose tickets left on the player's cell in a resident's
/// town, or a received one that the reader collects.
/// </summary>
public class RoseGiftWidget : PopupBaseType1
{
	private bool writeMode;
	private int posyNo;
	private PosyDetail detail;

	private int roseTicketRef;
	private int roseCount;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	public void SetWriteMode()
	{
		writeMode = true;
		detail = null;
		roseCount = 1;
		SetDirtyView();
	}

	public void SetReadMode(int posyNo, PosyDetail detail)
	{
		writeMode = false;
		this.posyNo = posyNo;
		this.detail = detail;
		SetDirtyView();
	}

	protected override void OnUpdateView()
	{
		viewTransform.Find("Write").gameObject.SetActive(writeMode);
		viewTransform.Find("Read").gameObject.SetActive(!writeMode);
		if (writeMode)
		{
			// The ticket is chosen again on every redraw, so the count limit follows whatever rose
			// the player holds most of at that moment.
			roseTicketRef = FindRoseTicketRef();
			UpdateCountView();
			return;
		}
		viewTransform.Find("Read/Sender").GetComponent<UILabel>().text = detail.SenderNickname;
		viewTransform.Find("Read/Count").GetComponent<UILabel>().text = detail.TicketCount.ToString();
		viewTransform.Find("Read/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureById(detail.TicketRef);
	}

	/// <summary>
	/// The rose ticket the player holds most of.
	/// </summary>
	private static int FindRoseTicketRef()
	{
		List<TicketItemData> roses = new List<TicketItemData>();
		ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefType(TicketType.Rose, roses);
		// Sorted by count, highest first, and the winner among ties is not fixed. An empty list
		// gives 0, meaning there is no rose to send.
		roses.Sort((a, b) => b.Count.CompareTo(a.Count));
		return roses.Count > 0 ? roses[0].RefID : 0;
	}

	private int GetOwnedRoses()
	{
		// With no rose ticket chosen, the owned count is 0 without a lookup.
		return roseTicketRef != 0 ? ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefID(roseTicketRef) : 0;
	}

	private void UpdateCountView()
	{
		int owned = GetOwnedRoses();
		// Keeps roseCount within 1..owned, or at 0 when nothing is owned: with owned 5, a count of
		// 6 after Plus becomes 5; with owned 0 it becomes 0, which disables the send button.
		roseCount = Mathf.Clamp(roseCount, owned > 0 ? 1 : 0, owned);
		viewTransform.Find("Write/Count").GetComponent<UILabel>().text = roseCount + "/" + owned;
		viewTransform.Find("Write/SendButton").GetComponent<TButtonEnabler>().enableButton = roseCount > 0;
	}

	public void OnClickPlus()
	{
		// Plus and Minus need no bounds of their own, because UpdateCountView clamps right after.
		roseCount++;
		UpdateCountView();
	}

	public void OnClickMinus()
	{
		roseCount--;
		UpdateCountView();
	}

	public void OnClickSend()
	{
		if (!IsExpanded() || roseCount <= 0)
		{
			return;
		}
		// The posy is placed on the grid cell where the player character stands, with its
		// coordinates narrowed to short.
		Grid grid = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter().currentGrid;
		NetworkHelper.SendPosyAdd(roseTicketRef, roseCount, new GrPos { X = (short)grid.GridX, Y = (short)grid.GridY });
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	public void OnClickCollect()
	{
		if (IsExpanded())
		{
			// Collecting sends the posy number and the sender id, and the return to the basic UI
			// state is passed as the callback rather than done at once.
			NetworkHelper.SendPosyCollect(posyNo, detail.SenderID, GOAction.New(gameObject).OnLive(() => ManagerBase<UIManager>.Instance.ChangeToBasicState()));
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
