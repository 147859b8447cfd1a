using System.Collections.Generic;
using UnityEngine;
using QuavaRix;

/// <summary>
/// The raft's cargo boxes ("Boxes/{BoxNo}", each a RaftBoxSlot). A touched box opens its menu:
/// the owner fills it or asks friends for help, a visitor fills a box that asks for help. A box a
/// friend filled shows the friend; the owner closes it to take it. Once every box is closed the
/// owner sends the raft off for the boxes' coins and points. btnLock holds the buttons while a
/// request runs.
/// </summary>
public class RaftWidget : PopupBaseType1
{
	public GameObject boxSlotPrefab;
	public UIGrid boxGrid;
	public Transform boxMenu;

	public bool btnLock;

	private RaftBoxSlot selected;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		boxMenu.gameObject.SetActive(false);
		RaftData raft = ManagerBase<DataManager>.Instance.GetRaft();
		int rewardCoin = 0;
		bool allClosed = raft.Boxes.Count > 0;
		foreach (RaftBox box in raft.Boxes)
		{
			string name = box.BoxNo.ToString();
			Transform slot = boxGrid.transform.Find(name);
			if (slot == null)
			{
				slot = NGUITools.AddChild(boxGrid.gameObject, boxSlotPrefab).transform;
				slot.name = name;
			}
			RaftBoxSlot boxSlot = slot.GetComponent<RaftBoxSlot>();
			boxSlot.UpdateSlot(box);
			rewardCoin += boxSlot.unitRewardCoin;
			allClosed &= box.BoxState == RaftBoxState.Closed;
		}
		boxGrid.Reposition();

		viewTransform.Find("Reward/Coin").GetComponent<UILabel>().text = rewardCoin.ToNumberString();
		viewTransform.Find("Send").gameObject.SetActive(ManagerBase<DataManager>.Instance.IsInMyTown());
		viewTransform.Find("Send").GetComponent<TButtonEnabler>().enableButton = allClosed;
	}

	private GOAction Unlock()
	{
		btnLock = true;
		return GOAction.New(gameObject).OnLive(() =>
		{
			btnLock = false;
			OnUpdateView();
		});
	}

	/// <summary>
	/// The menu of an open box: "Supply" fills it from the storage, "NeedHelp" (the owner's only)
	/// asks friends to fill it.
	/// </summary>
	public void OnClickBox(GameObject slot)
	{
		selected = slot.GetComponent<RaftBoxSlot>();
		boxMenu.position = slot.transform.position;
		boxMenu.gameObject.SetActive(true);
		boxMenu.Find("Supply").GetComponent<TButtonEnabler>().enableButton = selected.hasEnoughStuffs;
		boxMenu.Find("NeedHelp").gameObject.SetActive(ManagerBase<DataManager>.Instance.IsInMyTown() && selected.box.HelpState != RaftBoxHelpState.NeedHelp);
	}

	public void OnClickSupply()
	{
		if (btnLock || selected == null || !selected.hasEnoughStuffs)
		{
			return;
		}
		boxMenu.gameObject.SetActive(false);
		if (ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			NetworkHelper.SendRaftBoxSupply(selected.box.BoxNo, 0, 0, 0, Unlock());
		}
		else
		{
			NetworkHelper.SendRaftBoxSupplyHelp(selected.box.BoxNo, 0, 0, 0, Unlock());
		}
	}

	public void OnClickNeedHelp()
	{
		if (btnLock || selected == null)
		{
			return;
		}
		boxMenu.gameObject.SetActive(false);
		NetworkHelper.SendRaftBoxNeedHelp(selected.box.BoxNo, selected.column.ItemRef, selected.column.ItemCount, Unlock());
	}

	/// <summary>
	/// A box that a friend filled: the friend's profile.
	/// </summary>
	public void OnClickSupportedBox(GameObject slot)
	{
		ManagerBase<UIManager>.Instance.ShowAvatarInfo(slot.GetComponent<RaftBoxSlot>().box.HelperId);
	}

	/// <summary>
	/// The owner takes a box that a friend filled.
	/// </summary>
	public void OnClickHelpClose(GameObject slot)
	{
		NetworkHelper.SendRaftBoxHelpClose(slot.GetComponent<RaftBoxSlot>().box.BoxNo, Unlock());
	}

	public void OnClickSend()
	{
		if (btnLock || !IsExpanded())
		{
			return;
		}
		int rewardCoin = 0;
		int rewardPoint = 0;
		foreach (RaftBoxSlot slot in boxGrid.GetComponentsInChildren<RaftBoxSlot>())
		{
			rewardCoin += slot.unitRewardCoin;
			rewardPoint += slot.unitRewardExp;
		}
		NetworkHelper.SendRaftClose(rewardCoin, rewardPoint, false);
		ManagerBase<UIManager>.Instance.ChangeToBasicState();
	}

	public void OnClickClose()
	{
		if (IsExpanded() && !btnLock)
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
