/*
 * Builds the order board from the avatar's Orders each time the view updates. It reuses one prefab
 * slot per slot number and hides slots whose order is gone. Slot buttons route back through
 * SetClick to the OnClick handlers, which find their order again by walking up to the slot and
 * parsing its name. Deliver and Refuse share isRequestLock, so only one request is in flight at a
 * time. The lock is cleared in the network callbacks, and closing is refused while it is held.
 */
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;

/// <summary>
/// The order board: one slot per order, named by its slot number. A new order ("Child/On") lists
/// its materials with what the storages hold and offers Deliver and Refuse; a delivered one
/// ("Child/Off") waits for its reward to be collected.
/// </summary>
public class BoardOrderWidget : PopupBaseType1
{
	public GameObject slotPrefab;
	public UIGrid slotGrid;

	/// <summary>
	/// Set before a deliver or refuse request and cleared in its callbacks. While it is set,
	/// further requests and OnClickClose are ignored.
	/// </summary>
	private bool isRequestLock;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		HashSet<string> shown = new HashSet<string>();
		foreach (BoardOrderItemData order in avatar.Orders)
		{
			string name = order.SlotNo.ToString();
			shown.Add(name);
			Transform slot = slotGrid.transform.Find(name);
			// A slot is built once per slot number and its buttons are wired at that point. Later
			// updates find and reuse it by name.
			if (slot == null)
			{
				slot = NGUITools.AddChild(slotGrid.gameObject, slotPrefab).transform;
				slot.name = name;
				// The slot's buttons call this widget with the button pressed.
				SetClick(slot.Find("Child/On/Deliver"), "OnClickDeliver");
				SetClick(slot.Find("Child/On/Refuse"), "OnClickRefuse");
				SetClick(slot.Find("Child/Off/Collect"), "OnClickCollect");
			}
			slot.gameObject.SetActive(true);
			UpdateSlot(slot, order, avatar);
		}
		// A slot not named by any current order, e.g. one whose order left the list, is hidden
		// rather than destroyed.
		foreach (Transform slot in slotGrid.transform)
		{
			slot.gameObject.SetActive(shown.Contains(slot.name));
		}
		slotGrid.Reposition();
	}

	private void UpdateSlot(Transform slot, BoardOrderItemData order, MyAvatarData avatar)
	{
		bool isNew = order.State == BoardOrderItemState.New;
		slot.Find("Child/On").gameObject.SetActive(isNew);
		slot.Find("Child/Off").gameObject.SetActive(!isNew);
		if (!isNew)
		{
			return;
		}

		Transform items = slot.Find("Child/On/Items");
		for (int i = 0; i < items.childCount; i++)
		{
			Transform item = items.GetChild(i);
			bool used = i < order.MaterialList.Count;
			item.gameObject.SetActive(used);
			if (!used)
			{
				continue;
			}
			MaterialItem material = order.MaterialList[i];
			// Counts both storages: 3 in stuff plus 2 in seed against a need of 4 shows "5/4".
			int owned = avatar.StuffStorage.FindItemByRefID(material.ItemRef) + avatar.SeedStorage.FindItemByRefID(material.ItemRef);
			item.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(material.ItemRef);
			item.Find("Count").GetComponent<UILabel>().text = owned + "/" + material.Count;
		}
		slot.Find("Child/On/Deliver").GetComponent<TButtonEnabler>().enableButton =
			DataHelper.IsEnoughOrder(avatar.SeedStorage, avatar.StuffStorage, order.MaterialList);
	}

	private void SetClick(Transform button, string method)
	{
		EventDelegate click = new EventDelegate(this, method);
		click.parameters[0] = new EventDelegate.Parameter { obj = button, field = "gameObject" };
		EventDelegate.Set(button.GetComponent<UIButton>().onClick, click);
	}

	/// <summary>
	/// Climbs parents until it reaches the slot directly under the grid. Returns null when no order
	/// has that slot number any more.
	/// </summary>
	private BoardOrderItemData FindOrder(GameObject button)
	{
		Transform slot = button.transform;
		while (slot.parent != slotGrid.transform)
		{
			slot = slot.parent;
		}
		short slotNo = short.Parse(slot.name);
		return ManagerBase<DataManager>.Instance.GetMyAvatar().Orders.Find(a => a.SlotNo == slotNo);
	}

	public void OnClickDeliver(GameObject button)
	{
		BoardOrderItemData order = FindOrder(button);
		if (!IsExpanded() || isRequestLock || order == null)
		{
			return;
		}
		isRequestLock = true;
		// Success returns to the basic state. The other callback clears the lock and opens the
		// diamond shop instead.
		NetworkHelper.SendBoardOrderSupply(order, GOAction.New(gameObject).OnLive(() =>
		{
			isRequestLock = false;
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}), () =>
		{
			isRequestLock = false;
			ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
		});
	}

	public void OnClickRefuse(GameObject button)
	{
		BoardOrderItemData order = FindOrder(button);
		if (!IsExpanded() || isRequestLock || order == null)
		{
			return;
		}
		isRequestLock = true;
		NetworkHelper.SendBoardOrderRefuse(order, GOAction.New(gameObject).OnLive(() =>
		{
			isRequestLock = false;
			OnUpdateView();
		}));
	}

	public void OnClickCollect(GameObject button)
	{
		BoardOrderItemData order = FindOrder(button);
		if (!IsExpanded() || order == null)
		{
			return;
		}
		// Collect takes no lock and closes at once without waiting for the reply.
		NetworkHelper.SendBoardOrderRewardCollect(order, button.transform.position);
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	public void OnClickClose()
	{
		if (IsExpanded() && !isRequestLock)
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
