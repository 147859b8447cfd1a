/*
 * Popup that lists every reward attached to one mail and collects them all at once. SetMailData
 * must supply the mail before the view updates. UpdateView then adds one MailBoxMultiSlot per
 * positive currency amount and per listed item, naming each with a running two-digit index.
 * OnClickCollect checks storage and cloth-bag capacity, then plays each slot's effect and sends
 * the mail-read request. It then locks the mail box widget and closes the popup.
 */
using System;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class MailBoxMultiWidget : PopupBaseType1 {

	public GameObject	itemSlotPrefab;
	public UIGrid		itemGrid;

	/// <summary>
	/// Set only by SetMailData; UpdateView draws nothing while it is null.
	/// </summary>
	private QuavaRix.Mail	mailData = null;

	/// <summary>
	/// Hands the child transform named "Child" to the base popup setup.
	/// </summary>
	protected override void Start() {
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView() {
		UpdateView();
	}

	public void SetMailData(QuavaRix.Mail mailData) {
		this.mailData = mailData;
	}

	/// <summary>
	/// Currency slots come first, then stuff, equipment, furniture, artifact, specialty and ticket,
	/// with one index shared across all sections. Reposition runs once at the end to lay out the
	/// grid.
	/// </summary>
	private void UpdateView() {
		if(mailData == null) {
			return;
		}

		// Prepare
		int index = 0;
		// A zero or negative amount gets no slot.
		if(mailData.Coin > 0) {
			GameObject slot = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
			// D2 pads to two digits, so index 3 becomes "03" and 12 stays "12".
			slot.name = index.ToString("D2");
			slot.GetComponent<MailBoxMultiSlot>().UpdateViewCoin(mailData.Coin);
			index++;
		}
		if(mailData.Crystal > 0) {
			GameObject slot = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
			slot.name = index.ToString("D2");
			slot.GetComponent<MailBoxMultiSlot>().UpdateViewCrystal(mailData.Crystal);
			index++;
		}
		if(mailData.Heart > 0) {
			GameObject slot = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
			slot.name = index.ToString("D2");
			slot.GetComponent<MailBoxMultiSlot>().UpdateViewHeart(mailData.Heart);
			index++;
		}
		// Amounts are totalled per storage first, because each slot is judged against the whole
		// mail's amount for its storage, not its own count. For example, two silo stuffs of 5 and
		// 7 are both checked with SeedStorage.CanInsertToStorage(12), so either both show the lock
		// or neither does.
		if(mailData.Stuff != null) {
			int seedCount = 0;
			int stuffCount = 0;

			for(int i = 0; i < mailData.Stuff.Count; i++) {
				Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[mailData.Stuff[i].ItemRef];
				if(stuff.Type == StuffType.Silo) {
					seedCount += mailData.Stuff[i].Count;
				} else {
					stuffCount += mailData.Stuff[i].Count;
				}
			}

			for(int i = 0; i < mailData.Stuff.Count; i++) {
				GameObject slot = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
				slot.name = index.ToString("D2");

				bool enough = true;
				Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[mailData.Stuff[i].ItemRef];
				if(stuff.Type == StuffType.Silo) {
					enough = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.CanInsertToStorage(seedCount);
				} else {
					enough = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.CanInsertToStorage(stuffCount);
				}
				slot.GetComponent<MailBoxMultiSlot>().UpdateViewStuff(mailData.Stuff[i], enough);
				index++;
			}
		}
		if(mailData.Equipment != null) {
			for(int i = 0; i < mailData.Equipment.Count; i++) {
				GameObject slot = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
				slot.name = index.ToString("D2");
				slot.GetComponent<MailBoxMultiSlot>().UpdateViewEquipment(mailData.Equipment[i]);
				index++;
			}
		}
		if(mailData.Furniture != null) {
			for(int i = 0; i < mailData.Furniture.Count; i++) {
				GameObject slot = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
				slot.name = index.ToString("D2");
				slot.GetComponent<MailBoxMultiSlot>().UpdateViewFurniture(mailData.Furniture[i]);
				index++;
			}
		}
		if(mailData.Artifact != null) {
			for(int i = 0; i < mailData.Artifact.Count; i++) {
				GameObject slot = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
				slot.name = index.ToString("D2");
				slot.GetComponent<MailBoxMultiSlot>().UpdateViewArtifact(mailData.Artifact[i]);
				index++;
			}
		}
		if(mailData.Specialty != null) {
			for(int i = 0; i < mailData.Specialty.Count; i++) {
				GameObject slot = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
				slot.name = index.ToString("D2");
				slot.GetComponent<MailBoxMultiSlot>().UpdateViewSpecialty(mailData.Specialty[i]);
				index++;
			}
		}
		if(mailData.Ticket != null) {
			for(int i = 0; i < mailData.Ticket.Count; i++) {
				GameObject slot = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
				slot.name = index.ToString("D2");
				slot.GetComponent<MailBoxMultiSlot>().UpdateViewTicket(mailData.Ticket[i]);
				index++;
			}
		}
		itemGrid.Reposition();
	}

	public void OnClickClose() {
		Hide();
	}
	private void OnNavigateBack() {
		OnClickClose();
	}
	/// <summary>
	/// Does nothing unless the popup is expanded, or while the mail box widget's isRequestLock is
	/// set; this method sets that lock after sending.
	/// </summary>
	public void OnClickCollect() {
		if(!IsExpanded()) {
			return;
		}

		MailBoxWidget mailBoxWidget = ManagerBase<WidgetManager>.Instance.GetWidget<MailBoxWidget>("MailBox Widget");

		if(mailBoxWidget != null && mailBoxWidget.isRequestLock) {
			return;
		}

		// Uses the same per-storage totals as UpdateView. If either storage is too small, the
		// player is alerted and nothing is sent.
		if(mailData.Stuff != null) {
			int seedCount = 0;
			int stuffCount = 0;

			for(int i = 0; i < mailData.Stuff.Count; i++) {
				Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[mailData.Stuff[i].ItemRef];
				if(stuff.Type == StuffType.Silo) {
					seedCount += mailData.Stuff[i].Count;
				} else {
					stuffCount += mailData.Stuff[i].Count;
				}
			}
			if(!ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.CanInsertToStorage(seedCount)) {
				ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_StorageFull");
				return;
			}
			if(!ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.CanInsertToStorage(stuffCount)) {
				ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_StorageFull");
				return;
			}
		}

		// Counts build up per socket, and each item is checked against the running total for its
		// socket. For example, body items of 2 and then 3 are checked with 2 and then 5. Sockets
		// other than Body, HeadAcc and BodyAcc are not checked, and the first failure alerts and
		// returns.
		if(mailData.Equipment != null) {
			int head = 0;
			int body = 0;
			int acc = 0;
			for(int i = 0; i < mailData.Equipment.Count; i++) {
				Equipment equip = BlueprintStorage.Instance.Tables.Equipment[mailData.Equipment[i].ItemRef];
				switch(equip.Socket) {
				case Socket.Body:
					body += mailData.Equipment[i].Count;
					if(!ManagerBase<DataManager>.Instance.GetMyAvatar().IsEnableAddClothBag(mailData.Equipment[i].ItemRef, body)) {
						ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughClothBag");
						return;
					}
					break;
				case Socket.HeadAcc:
					head += mailData.Equipment[i].Count;
					if(!ManagerBase<DataManager>.Instance.GetMyAvatar().IsEnableAddClothBag(mailData.Equipment[i].ItemRef, head)) {
						ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughClothBag");
						return;
					}
					break;
				case Socket.BodyAcc:
					acc += mailData.Equipment[i].Count;
					if(!ManagerBase<DataManager>.Instance.GetMyAvatar().IsEnableAddClothBag(mailData.Equipment[i].ItemRef, acc)) {
						ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughClothBag");
						return;
					}
					break;
				}
			}
		}

		// Each grid child plays its slot's effect before the request is sent and the popup closes.
		for(int i = 0; i < itemGrid.transform.childCount; i++) {
			Transform child = itemGrid.transform.GetChild(i);
			child.GetComponent<MailBoxMultiSlot>().EffectChidlSlot();
		}

		NetworkHelper.SendMailRead(mailData.MailNo);
		// Saves the mail box scroll position and sets isRequestLock, which makes later collect
		// clicks return early while it stays set.
		if(mailBoxWidget != null) {
			mailBoxWidget.SaveYPosition();
			mailBoxWidget.isRequestLock = true;
		}

		OnClickClose();
	}

}
