/*
 * Shows the name of a selected world object and, for trees and livestock, a live countdown with a
 * crystal cost to finish it at once. UpdateView resets every label and reference, then fills the
 * title by the identity's type. Only the tree and ranch cases set currentInfoType and a
 * controller, which Update uses each frame to refresh the countdown. OnClickCrystal sends the
 * finish-now request for that same controller and passes ShowDiamondShop as the request's
 * callback.
 */
using UnityEngine;
using System;

public class TargetActionInfoView : MonoBehaviour
{
	public UILabel title;
	public UILabel remainedTime;
	public UILabel crystalCount;
	public Transform crystalView;

	TreeController treeCtrl;
	LivestockController livestockCtrl;
	TargetInfoType currentInfoType;

	/// <summary>
	/// Selects which per-frame refresh Update runs; None means the view stays as UpdateView left
	/// it.
	/// </summary>
	enum TargetInfoType
	{
		None,
		Tree,
		Livestock,
	}	
	
	/// <summary>
	/// Resets first so no label or controller from a previous target carries over to the new one.
	/// </summary>
	public void UpdateView(Identity identity, Transform targetTr)
	{
		InstanceID instanceID = identity.instanceID;
		treeCtrl = null;
		livestockCtrl = null;
		title.text = string.Empty;
		remainedTime.text = string.Empty;
		crystalView.gameObject.SetActive(false);
		currentInfoType = TargetInfoType.None;
		
		if (instanceID.idType == IdentifierType.Npc) // 엔피씨
		{
			NPC npc = ManagerBase<NPCManager>.Instance.GetNPC(instanceID);
			title.text = npc.GetNpcData().npcRef.L10N().ExtName;
			// An NPC gets a title, but the view is hidden.
			gameObject.SetActive(false);
		}
		else if (instanceID.idType == IdentifierType.Shellfish)	// 조개
		{
			ShellfishData shellfishData = ManagerBase<DataManager>.Instance.Shellfishes[instanceID.id];
			title.text = shellfishData.ShellfishRef.L10N().ExtName;
			gameObject.SetActive(true);
		}
		else if (instanceID.idType == IdentifierType.Tree) // 나무
		{
			currentInfoType = TargetInfoType.Tree;
			treeCtrl = ManagerBase<TreeManager>.Instance.FindController(instanceID);
			title.text = treeCtrl.GetData().TreeRef.L10N().ExtName;
			gameObject.SetActive(true);
		}
		else if (instanceID.idType == IdentifierType.Ranch) // 축사
		{
			UpdateLivestockInfoView(instanceID);
		}
		else if (instanceID.idType == IdentifierType.Farm)	// 농장
		{
			FarmController farmCtrl = ManagerBase<FarmManager>.Instance.FindController(instanceID);
			FarmData farmData = farmCtrl.GetData();
			
			if (farmCtrl.GetData().HasCrop())
			{
				title.text = farmCtrl.GetData().CropRef.L10N().ExtName;
			}
			else
			{
				title.text = farmData.FarmRef.L10N().ExtName;
			}
			gameObject.SetActive(true);
		}
		else if (instanceID.idType == IdentifierType.House) // 집
		{
			bool mytown = ManagerBase<DataManager>.Instance.IsInMyTown();
			
			// In the player's own town the title is the fixed my-house string; elsewhere it is
			// formatted with the resident's nickname.
			if (mytown)
			{
				title.text = StringUtil.GetUIString("FieldProp_MyHouse");
			}
			else
			{
				string name = ManagerBase<DataManager>.Instance.GetResident().Nickname;
				title.text = StringUtil.GetUIString("FieldProp_ResidentHouse", name);
			}
			gameObject.SetActive(true);
		}
		else if (instanceID.idType == IdentifierType.SlotBuilding)	// slot 건물
		{
			// For this and the building types below, a refID of 0 leaves the title empty and the
			// view's active state as it was before this call.
			if (identity.refID != 0)
			{
				QuavaRix.Blueprint.SlotBuilding sb = BlueprintStorage.Instance.Tables.SlotBuilding[identity.refID];
				title.text = sb.L10N().ExtName;
				gameObject.SetActive(true);
			}
		}
		else if (instanceID.idType == IdentifierType.Aquarium) // 어항
		{
			if (identity.refID != 0)
			{
				QuavaRix.Blueprint.Aquarium data = BlueprintStorage.Instance.Tables.Aquarium[identity.refID];
				title.text = data.L10N().ExtName;
				gameObject.SetActive(true);
			}
		}
		else if (instanceID.idType == IdentifierType.Laboratory)	// 연구실
		{
			if (identity.refID != 0)
			{
				QuavaRix.Blueprint.Laboratory labo = BlueprintStorage.Instance.Tables.Laboratory[identity.refID];
				title.text = labo.L10N().ExtName;
				gameObject.SetActive(true);
			}
		}
		else if (instanceID.idType == IdentifierType.Shop) // 상점
		{
			if (identity.refID != 0)
			{
				QuavaRix.Blueprint.Shop shop = BlueprintStorage.Instance.Tables.Shop[identity.refID];
				title.text = shop.L10N().ExtName;
				gameObject.SetActive(true);
			}
		}
		else if (instanceID.idType == IdentifierType.BeautyShop)	// 미용실
		{
			if (identity.refID != 0)
			{
				QuavaRix.Blueprint.BeautyShop shop = BlueprintStorage.Instance.Tables.BeautyShop[identity.refID];
				title.text = shop.L10N().ExtName;
				gameObject.SetActive(true);
			}
		}
		else if (instanceID.idType == IdentifierType.WareHouse)	// 창고
		{
			if (identity.refID != 0)
			{
				QuavaRix.Blueprint.WareHouse whData = BlueprintStorage.Instance.Tables.WareHouse[identity.refID];
				title.text = whData.L10N().ExtName;
				gameObject.SetActive(true);
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Picks the livestock that will produce soonest among those that are not hungry, hold no
	/// product and are not locked. With ProduceAt times of 10:05, 10:02 and 10:02, the first 10:02
	/// animal wins.
	/// </summary>
	void UpdateLivestockInfoView(InstanceID instanceID)
	{
		currentInfoType = TargetInfoType.Livestock;
		RanchController currentRanchCtrl = ManagerBase<RanchManager>.Instance.FindController(instanceID);
		RanchData ranchData = currentRanchCtrl.GetData();
		var list = ranchData.Livestocks;
		LivestockController candiCtrl = null;
		DateTime candiDateTime = DateTime.MaxValue;
		
		for (int candiIdx = 0; candiIdx < list.Count; ++candiIdx)
		{
			LivestockController currentCtrl = ManagerBase<LivestockManager>.Instance.FindController((int)ranchData.RanchID, list[candiIdx].AnimalNo);

			if (currentCtrl.GetData().IsHungry())
				continue;

			if (currentCtrl.GetData().HasProduct())
				continue;
			
			if (currentCtrl.Locked)
				continue;
			
			// Only strictly earlier times replace the candidate, so on a tie the first listed
			// animal stays.
			if (candiDateTime <= currentCtrl.GetData().ProduceAt)
				continue;
			
			candiCtrl = currentCtrl;
			candiDateTime = currentCtrl.GetData().ProduceAt;
		}
		
		if (candiCtrl != null)
		{
			// The title stays empty here; the per-frame refresh fills it with the animal's name.
			livestockCtrl = candiCtrl;
			gameObject.SetActive(true);
			crystalView.gameObject.SetActive(true);
		}
		else
		{
			// With no candidate the view shows the ranch name and occupancy: 3 animals in a ranch
			// of capacity 5 give "3 / 5".
			title.text = ranchData.RanchRef.L10N().ExtName;
			remainedTime.text = string.Format("{0} / {1}", ranchData.Livestocks.Count, ranchData.RanchRef.MaxLivestockQty);
			gameObject.SetActive(true);
			crystalView.gameObject.SetActive(false);
		}
	}

	void UpdateTreeInfoViewForEverySec()
	{
		// A locked or missing tree gets no crystal option.
		if (treeCtrl == null || treeCtrl.Locked)
		{
			crystalView.gameObject.SetActive(false);
			return;
		}

		switch (treeCtrl.GetData().State)
		{
		// Growing shows the time left until FruitAt and the crystal cost to skip it; HasFruit
		// shows remaining harvests over total life, such as 2/5; other states clear the text.
		case TreeData.TreeState.Growing:
			TimeSpan span = treeCtrl.GetData().FruitAt - ManagerBase<NetworkManager>.Instance.Now;
			remainedTime.text = StringUtil.GetFullTimeSpanString(span);
			crystalCount.gameObject.SetActive(true);
			crystalCount.transform.parent.Find("Free").gameObject.SetActive(false);
			crystalCount.text = DataHelper.CalcCrystalOnSkipProductionTime(treeCtrl.GetData().FruitAt).ToString();
			crystalView.gameObject.SetActive(true);
			break;
		case TreeData.TreeState.HasFruit:
			remainedTime.text = treeCtrl.GetData().RemainCount + "/" + treeCtrl.GetData().TreeRef.Life.ToString();
			crystalView.gameObject.SetActive(false);
			break;
		default:
			remainedTime.text = string.Empty;
			crystalView.gameObject.SetActive(false);
			break;
		}
	}

	void UpdateLivestockInfoViewForEverySec()
	{
		// After the countdown ends this stays null, so later frames do nothing until UpdateView
		// runs again.
		if (livestockCtrl == null)
			return;
		
		DateTime now = ManagerBase<NetworkManager>.Instance.Now;

		// The countdown runs only while the animal is unlocked and ProduceAt is still ahead of the
		// server time; after that the controller is dropped and the whole view hides.
		if (!livestockCtrl.Locked && livestockCtrl.GetData().ProduceAt > now)
		{
			crystalView.gameObject.SetActive(true);
			title.text = livestockCtrl.GetData().LivestockRef.L10N().ExtName;
			remainedTime.text = StringUtil.GetFullTimeSpanString(livestockCtrl.GetData().ProduceAt - now);
			
			// Players at or below this level constant see Free instead of a cost: with the
			// constant at 8, level 8 sees Free and level 9 sees the crystal count.
			if (ManagerBase<DataManager>.Instance.GetMyAvatar().Level <= BlueprintStorage.Instance.GetConstantInt(QuavaRix.Blueprint.ConstantType.FreePlayLivestockProductFinishNowLevel))
			{
				crystalCount.gameObject.SetActive(false);
				crystalCount.transform.parent.Find("Free").gameObject.SetActive(true);
			}
			else
			{
				crystalCount.gameObject.SetActive(true);
				crystalCount.transform.parent.Find("Free").gameObject.SetActive(false);
				crystalCount.text = DataHelper.CalcCrystalOnSkipProductionTime(livestockCtrl.GetData().ProduceAt).ToString();
			}
		}
		else
		{
			livestockCtrl = null;
			livestockCtrl = null;
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Runs every frame, not once a second; None does nothing.
	/// </summary>
	void Update()
	{
		switch (currentInfoType)
		{
		case TargetInfoType.Tree:
			UpdateTreeInfoViewForEverySec();
			break;
		case TargetInfoType.Livestock:
			UpdateLivestockInfoViewForEverySec();
			break;
		}
	}
	
	/// <summary>
	/// Cancelling the shop returns the UI to its basic state and clears the selection, while
	/// acknowledging does nothing here.
	/// </summary>
	private void ShowDiamondShop()
	{
		DiamondShopWidget widget = ManagerBase<UIManager>.Instance.ShowDiamondShopWidget() as DiamondShopWidget;
		
		widget.ackHandler = delegate ()
		{
		};
		
		widget.cancelHandler = delegate ()
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
			ManagerBase<UIManager>.Instance.DeselectObject();
		};
	}
	
	/// <summary>
	/// A request goes out only for an unlocked livestock without a product or an unlocked tree
	/// without fruit, with the cost recomputed from the target time at the click. The selection is
	/// cleared in both cases, even when nothing was sent.
	/// </summary>
	public void OnClickCrystal()
	{
		switch (currentInfoType)
		{
		case TargetInfoType.Livestock:
			if (livestockCtrl != null)
			{
				if (!livestockCtrl.GetData().HasProduct())
				{
					if (!livestockCtrl.Locked)
					{
						NetworkHelper.SendLivestockProductFinishNow(
							livestockCtrl.GetData().AnimalNo,
							livestockCtrl.GetData().RanchNo,
							DataHelper.CalcCrystalOnSkipProductionTime(livestockCtrl.GetData().ProduceAt),
							livestockCtrl,
							GOAction.New(gameObject).OnLive(
								() => { ShowDiamondShop(); }));
					}
				}
			}
			
			ManagerBase<UIManager>.Instance.DeselectObject();
			break;
		case TargetInfoType.Tree:
			if (treeCtrl != null)
			{
				if (treeCtrl.GetData().State != TreeData.TreeState.HasFruit)
				{
					if (!treeCtrl.Locked)
					{
						NetworkHelper.SendTreeFruitBearNow(
							treeCtrl.GetData().ID,
							DataHelper.CalcCrystalOnSkipProductionTime(treeCtrl.GetData().FruitAt),
							treeCtrl,
							GOAction.New(gameObject).OnLive(
								() => { ShowDiamondShop();	}));
					}
				}
			}
			
			ManagerBase<UIManager>.Instance.DeselectObject();
			break;
		}
	}
}
