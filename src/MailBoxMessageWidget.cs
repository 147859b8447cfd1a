/*
 * Shows a popup listing a mail's attachments as slots in a grid, displays its message, and
 * collects the mail. SetMailData only stores the mail. When the base popup requests a view update,
 * UpdateView adds one slot for each positive coin, crystal or heart amount and one for each entry
 * in the stuff, equipment, furniture, artifact, specialty and ticket lists, then lays out the
 * grid. OnClickCollect first checks storage and cloth-bag room, and on the first shortfall it
 * shows an alert and stops. Otherwise it calls EffectChidlSlot on every slot, sends the read
 * request for the mail number, locks the mail box list and closes.
 */
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;
using Core;

public class MailBoxMessageWidget : PopupBaseType1
{
	public GameObject itemSlotPrefab;
	public UIGrid itemGrid;

	private QuavaRix.Mail mailData;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		UpdateView();
	}

	/// <summary>
	/// Nothing is drawn here. UpdateView does nothing while this is null.
	/// </summary>
	public void SetMailData(QuavaRix.Mail mailData)
	{
		this.mailData = mailData;
	}

	private void UpdateView()
	{
		if (mailData == null)
			return;

		// This running index names the slots 00, 01, and so on. The two-digit padding keeps name
		// order the same as creation order for up to 100 slots.
		int childCount = 0;
		if (mailData.Coin > 0)
		{
			GameObject slotObj = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
			slotObj.name = childCount.ToString("D2");
			MailBoxMultiSlot slot = slotObj.GetComponent<MailBoxMultiSlot>();
			slot.UpdateViewCoin(mailData.Coin);

			childCount++;
		}

		if (mailData.Crystal > 0)
		{
			GameObject slotObj = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
			slotObj.name = childCount.ToString("D2");
			MailBoxMultiSlot slot = slotObj.GetComponent<MailBoxMultiSlot>();
			slot.UpdateViewCrystal(mailData.Crystal);

			childCount++;
		}

		if (mailData.Heart > 0)
		{
			GameObject slotObj = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
			slotObj.name = childCount.ToString("D2");
			MailBoxMultiSlot slot = slotObj.GetComponent<MailBoxMultiSlot>();
			slot.UpdateViewHeart(mailData.Heart);

			childCount++;
		}

		// Counts are summed per storage first: entries of type Silo add to the seed total, and all
		// other entries add to the stuff total.
		if (mailData.Stuff != null)
		{
			int seedCnt = 0;
			int stuffCnt = 0;
			for (int i = 0; i < mailData.Stuff.Count; i++)
			{
				Stuff bpData = BlueprintStorage.Instance.Tables.Stuff[mailData.Stuff[i].ItemRef];
				if (bpData.Type == StuffType.Silo)
					seedCnt += mailData.Stuff[i].Count;
				else
					stuffCnt += mailData.Stuff[i].Count;
			}

			for (int i = 0; i < mailData.Stuff.Count; i++)
			{
				GameObject slotObj = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
				slotObj.name = childCount.ToString("D2");
				MailBoxMultiSlot slot = slotObj.GetComponent<MailBoxMultiSlot>();
				bool canReceive = true;
				Stuff bpData = BlueprintStorage.Instance.Tables.Stuff[mailData.Stuff[i].ItemRef];
				// Each slot is marked by whether its storage can hold the whole total, not just
				// that slot's own count. For example, seed entries of 3 and 4 both check for room
				// for 7.
				if (bpData.Type == StuffType.Silo)
					canReceive = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.CanInsertToStorage(seedCnt);
				else
					canReceive = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.CanInsertToStorage(stuffCnt);
				slot.UpdateViewStuff(mailData.Stuff[i], canReceive);

				childCount++;
			}
		}

		if (mailData.Equipment != null)
		{
			for (int i = 0; i < mailData.Equipment.Count; i++)
			{
				GameObject slotObj = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
				slotObj.name = childCount.ToString("D2");
				MailBoxMultiSlot slot = slotObj.GetComponent<MailBoxMultiSlot>();
				slot.UpdateViewEquipment(mailData.Equipment[i]);

				childCount++;
			}
		}

		if (mailData.Furniture != null)
		{
			for (int i = 0; i < mailData.Furniture.Count; i++)
			{
				GameObject slotObj = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
				slotObj.name = childCount.ToString("D2");
				MailBoxMultiSlot slot = slotObj.GetComponent<MailBoxMultiSlot>();
				slot.UpdateViewFurniture(mailData.Furniture[i]);

				childCount++;
			}
		}

		if (mailData.Artifact != null)
		{
			for (int i = 0; i < mailData.Artifact.Count; i++)
			{
				GameObject slotObj = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
				slotObj.name = childCount.ToString("D2");
				MailBoxMultiSlot slot = slotObj.GetComponent<MailBoxMultiSlot>();
				slot.UpdateViewArtifact(mailData.Artifact[i]);

				childCount++;
			}
		}

		if (mailData.Specialty != null)
		{
			for (int i = 0; i < mailData.Specialty.Count; i++)
			{
				GameObject slotObj = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
				slotObj.name = childCount.ToString("D2");
				MailBoxMultiSlot slot = slotObj.GetComponent<MailBoxMultiSlot>();
				slot.UpdateViewSpecialty(mailData.Specialty[i]);

				childCount++;
			}
		}

		if (mailData.Ticket != null)
		{
			for (int i = 0; i < mailData.Ticket.Count; i++)
			{
				GameObject slotObj = NGUITools.AddChild(itemGrid.gameObject, itemSlotPrefab);
				slotObj.name = childCount.ToString("D2");
				MailBoxMultiSlot slot = slotObj.GetComponent<MailBoxMultiSlot>();
				slot.UpdateViewTicket(mailData.Ticket[i]);

				childCount++;
			}
		}

		// This runs once after all slots are added, so the grid lays them out together.
		itemGrid.Reposition();

		// The message is set even when the mail has no attachments and the grid is empty.
		transform.Find("Child/Msg/Label").GetComponent<UILabel>().text = mailData.Message;
	}

	public void OnClickClose()
	{
		Hide();
	}

	/// <summary>
	/// Back navigation closes the popup the same way the close button does.
	/// </summary>
	private void OnNavigateBack()
	{
		OnClickClose();
	}

	public void OnClickCollect()
	{
		// Clicks are ignored unless the popup is expanded, and also while the mail box list has
		// its request lock set.
		if (!IsExpanded())
			return;

		MailBoxWidget mailWiget = ManagerBase<WidgetManager>.Instance.GetWidget<MailBoxWidget>("MailBox Widget");
		if (mailWiget != null)
		{
			if (mailWiget.isRequestLock)
				return;
		}

		// 인벤토리 용량체크 코드
		// 시드
		if (mailData.Stuff != null)
		{
			int seedCnt = 0;
			int stuffCnt = 0;
			for (int i = 0; i < mailData.Stuff.Count; i++)
			{
				Stuff bpData = BlueprintStorage.Instance.Tables.Stuff[mailData.Stuff[i].ItemRef];
				if (bpData.Type == StuffType.Silo)
					seedCnt += mailData.Stuff[i].Count;
				else
					stuffCnt += mailData.Stuff[i].Count;
			}
			// The seed total is checked before the stuff total. If either one falls short, one
			// storage-full alert is shown and no request is sent.
			if (!ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage.CanInsertToStorage(seedCnt))
			{
				ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_StorageFull");
				return;
			}
			if (!ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.CanInsertToStorage(stuffCnt))
			{
				ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_StorageFull");
				return;
			}
		}

		// 옷 칸 체크
		if (mailData.Equipment != null)
		{
			int bodyCnt = 0;
			int headAccCnt = 0;
			int bodyAccCnt = 0;
			// Totals are kept per socket, and each item is checked against the running sum for its
			// socket. For example, body items of 2 and then 3 are checked with 2 and then with 5.
			// Sockets other than Body, HeadAcc and BodyAcc are not checked.
			for (int i = 0; i < mailData.Equipment.Count; i++)
			{
				Equipment bpData = BlueprintStorage.Instance.Tables.Equipment[mailData.Equipment[i].ItemRef];
				switch (bpData.Socket)
				{
					case Socket.Body:
						bodyCnt += mailData.Equipment[i].Count;
						if (!ManagerBase<DataManager>.Instance.GetMyAvatar().IsEnableAddClothBag(mailData.Equipment[i].ItemRef, bodyCnt))
						{
							ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughClothBag");
							return;
						}
						break;
					case Socket.HeadAcc:
						headAccCnt += mailData.Equipment[i].Count;
						if (!ManagerBase<DataManager>.Instance.GetMyAvatar().IsEnableAddClothBag(mailData.Equipment[i].ItemRef, headAccCnt))
						{
							ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughClothBag");
							return;
						}
						break;
					case Socket.BodyAcc:
						bodyAccCnt += mailData.Equipment[i].Count;
						if (!ManagerBase<DataManager>.Instance.GetMyAvatar().IsEnableAddClothBag(mailData.Equipment[i].ItemRef, bodyAccCnt))
						{
							ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughClothBag");
							return;
						}
						break;
				}
			}
		}

		// This point is reached only after every capacity check has passed.
		for (int i = 0; i < itemGrid.transform.childCount; i++)
		{
			Transform C = itemGrid.transform.GetChild(i);
			C.GetComponent<MailBoxMultiSlot>().EffectChidlSlot();
		}

		// The lock is set after the request is sent and is checked at the top of this method, so
		// repeated clicks send no further request while it stays set.
		NetworkHelper.SendMailRead(mailData.MailNo);
		if (mailWiget != null)
		{
			mailWiget.SaveYPosition();
			mailWiget.isRequestLock = true;
		}

		OnClickClose();
	}
}
