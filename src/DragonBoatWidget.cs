using System.Collections.Generic;
using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// The dragon boats of the town, one DragonBoat view per boat record ("Boats/1", "Boats/2", ...).
/// A touched crate sets curTabIndex and selectedCell; its menus then act on that crate: the action
/// menu fills it, the help menu helps a resident fill theirs. The wait panel covers the screen
/// while a request runs.
/// </summary>
public class DragonBoatWidget : PopupBaseType1
{
	public TWaitPanel waitPanel;
	public Transform actionMenu;
	public Transform helpMenu;

	public int curTabIndex;
	public DragonBoatSlotItem selectedCell;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		HideActionMenu();
		foreach (KeyValuePair<int, Boat> kv in BlueprintStorage.Instance.Tables.Boat.Records)
		{
			UpdateBoat(kv.Key, true);
		}
	}

	// An init moves the boat into view at once (no slide), which shows a due reward's button.
	private void UpdateBoat(int index, bool isInit)
	{
		Transform view = viewTransform.Find("Boats/" + index);
		if (view != null)
		{
			view.GetComponent<DragonBoat>().SetBoatData(index, BlueprintStorage.Instance.Tables.Boat[index], isInit, isInit);
		}
	}

	public void BuildBoat(int boatIndex)
	{
		WaitingStart();
		NetworkHelper.SendAddBoat(boatIndex, GOAction.New(gameObject).OnLive(() =>
		{
			WaitingEnd();
			UpdateBoat(boatIndex, true);
			GameManager.Scene.GetGround().deliveryPot.SetDragonAdded();
		}));
	}

	public void ReceiveBoatReward(int boatIndex)
	{
		WaitingStart();
		NetworkHelper.SendBoatRewardCollectItem(boatIndex, GOAction.New(gameObject).OnLive(() =>
		{
			WaitingEnd();
			viewTransform.Find("Boats/" + boatIndex).GetComponent<DragonBoat>().MoveOutViewForReward();
		}));
	}

	public void ShowActionMenu()
	{
		ShowMenu(actionMenu);
		actionMenu.Find("Supply").GetComponent<TButtonEnabler>().enableButton = selectedCell.hasEnoughStuffs;
	}

	public void ShowHelpMenu()
	{
		ShowMenu(helpMenu);
	}

	private void ShowMenu(Transform menu)
	{
		HideActionMenu();
		menu.position = selectedCell.transform.position;
		menu.gameObject.SetActive(true);
	}

	public void HideActionMenu()
	{
		actionMenu.gameObject.SetActive(false);
		helpMenu.gameObject.SetActive(false);
	}

	/// <summary>
	/// Fills the selected crate of my boat from the storage; its last slides the boat off, and its
	/// dragon leaves the delivery pot.
	/// </summary>
	public void OnClickSupply()
	{
		if (selectedCell == null || !selectedCell.hasEnoughStuffs)
		{
			return;
		}
		HideActionMenu();
		WaitingStart();
		NetworkHelper.SendBoatBoxSupply(curTabIndex, selectedCell.itemInfo.BoxNo, GOAction.New(gameObject).OnLive(() =>
		{
			WaitingEnd();
			if (ManagerBase<DataManager>.Instance.GetBoatData(curTabIndex).BoatState == QuavaRix.BoatState.SupplyDone)
			{
				viewTransform.Find("Boats/" + curTabIndex).GetComponent<DragonBoat>().MoveOutViewForSend();
				GameManager.Scene.GetGround().deliveryPot.SetDragonLeave(curTabIndex);
			}
			else
			{
				UpdateBoat(curTabIndex, false);
			}
		}));
	}

	/// <summary>
	/// Asks the town's visitors to fill the selected crate of my boat.
	/// </summary>
	public void OnClickNeedHelp()
	{
		if (selectedCell == null)
		{
			return;
		}
		HideActionMenu();
		WaitingStart();
		NetworkHelper.SendBoatHelp(curTabIndex, selectedCell.itemInfo.BoxNo, GOAction.New(gameObject).OnLive(() =>
		{
			WaitingEnd();
			UpdateBoat(curTabIndex, false);
		}));
	}

	/// <summary>
	/// Fills the selected crate of a resident's boat for them, from the storage, when it holds enough.
	/// </summary>
	public void OnClickHelp()
	{
		if (selectedCell == null || !selectedCell.hasEnoughStuffs)
		{
			return;
		}
		HideActionMenu();
		WaitingStart();
		NetworkHelper.SendBoatBoxSupplyItem(curTabIndex, selectedCell.itemInfo.BoxNo, GOAction.New(gameObject).OnLive(() =>
		{
			WaitingEnd();
			UpdateBoat(curTabIndex, false);
		}));
	}

	public void WaitingStart()
	{
		waitPanel.Play();
	}

	public void WaitingEnd()
	{
		waitPanel.Stop();
	}

	public void OnClickClose()
	{
		if (IsExpanded() && !waitPanel.IsPlaying())
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}
}
