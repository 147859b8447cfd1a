/*
 * Handles dragging across empty farm plots to plant one seed type. A plot is accepted when it is
 * unlocked and empty and, while firstTarget is set, is that plot. OnCheckStuff then needs one seed
 * between silo stock and the basket. If the first plot lacks a seed, useDia is set and a crystal
 * payment is offered. Accepting it picks that plot and sends a crystal-paid request for it alone.
 * Otherwise TryAllTargets sends all picked plots in one request.
 */
using System;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

public class UIStateCropSeed : WorkStateBase
{
	private int stuffRefID;

	private const StuffType storageType = StuffType.Silo;

	private bool useDia;

	public UIStateCropSeed(GameObject firstTarget, int stuffRefID)
		: base(UIState.CropSeed)
	{
		this.firstTarget = firstTarget;
		this.stuffRefID = stuffRefID;
	}

	public override float zoomRate
	{
		get
		{
			return 0f;
		}
	}

	public void SetCropSeed(GameObject firstTarget, int stuffRefID)
	{
		this.firstTarget = firstTarget;
		this.stuffRefID = stuffRefID;
	}

	public override void Enter()
	{
		base.Enter();
	}

	protected override bool OnCheckTarget(GameObject target)
	{
		if (this.isSelectLock)
		{
			return false;
		}
		Identity component = target.GetComponent<Identity>();
		FarmController farmController = ManagerBase<FarmManager>.Instance.FindController(component.instanceID);
		if (farmController == null)
		{
			return false;
		}
		// Until OnAddTarget clears firstTarget, only the first plot is accepted.
		if (this.firstTarget != null && farmController.GetGameObject() != this.firstTarget)
		{
			return false;
		}
		FarmData data = farmController.GetData();
		return !farmController.Locked && !data.HasCrop();
	}

	protected override bool OnCheckStuff(GameObject target)
	{
		int num = 1;
		int num2 = DataHelper.GetStorage(StuffType.Silo).FindItemByRefID(this.stuffRefID, null);
		// Silo stock plus the basket's count for this seed must reach 1. For example, 2 in stock
		// with a basket count of -2 gives 0, so the plot is refused.
		if (num2 + this.GetAssetBasket().GetItemCount(this.stuffRefID) < num)
		{
			// Once the crystals are accepted, the field they pay for is picked.
			if (this.useDia && this.multiTargets.Count == 0)
			{
				return true;
			}
			// The crystal offer is made only while nothing is picked yet. Once some plots are
			// picked, running out simply refuses further plots.
			if (this.multiTargets.Count == 0)
			{
				this.useDia = true;
				this.isSelectLock = true;
				ManagerBase<UIManager>.Instance.DeselectObject();
				// The payment covers one seed at the crop table's crystal price. Both delegates
				// lift the lock before TryAllTargets, and only the first one also picks the plot.
				int crystal = BlueprintStorage.Instance.Tables.Crop[this.stuffRefID].Crystal;
				ManagerBase<WidgetManager>.Instance.CrystalPaymentForCrop("CrystalPayment_LackGoods", new MaterialItem
				{
					ItemRef = this.stuffRefID,
					Count = 1
				}, crystal, GOAction.New(this.GetUIStateHostage()).OnLive(delegate
				{
					this.isSelectLock = false;
					this.TryToUpdateMultiTargetSelection(target);
					this.TryAllTargets();
				}), GOAction.New(this.GetUIStateHostage()).OnLive(delegate
				{
					this.isSelectLock = false;
					this.TryAllTargets();
				}), 0);
			}
			// This returns false even after opening the offer. The plot is added later through
			// TryToUpdateMultiTargetSelection.
			return false;
		}
		return true;
	}

	protected override void OnAddTarget(WorkStateBase.TargetSelection ts)
	{
		if (this.firstTarget != null && this.firstTarget == ts.gameObject)
		{
			this.firstTarget = null;
		}
		Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[this.stuffRefID];
		short reservedItemCount = this.GetReservedItemCount(this.stuffRefID);
		ManagerBase<AssetChangesetManager>.Instance.EnqueueConsumeEffectStuffInField(this.GetAssetBasket(), ts.gameObject, stuff, reservedItemCount, 0);
		Identity component = ts.gameObject.GetComponent<Identity>();
		FarmController farmController = ManagerBase<FarmManager>.Instance.FindController(component.instanceID);
		farmController.Locked = true;
		ManagerBase<SoundManager>.Instance.PlayGameObject(-1, "3D-Crop-Seed", 0.6f, false, ts.gameObject);
	}

	public short GetReservedItemCount(int stuffRefID)
	{
		if (this.stuffRefID == stuffRefID)
		{
			// Returns -1 for this state's own seed, which OnAddTarget passes to the consume
			// effect; any other ref gives 0.
			return -1;
		}
		return 0;
	}

	public override void Leave()
	{
		using (List<WorkStateBase.TargetSelection>.Enumerator enumerator = this.multiTargets.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				WorkStateBase.TargetSelection current = enumerator.Current;
				Identity component = current.gameObject.GetComponent<Identity>();
				FarmController farmController = ManagerBase<FarmManager>.Instance.FindController(component.instanceID);
				farmController.Locked = false;
			}
		}
		ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Pop-UP", 0.5f, false);
		base.Leave();
	}

	public override void TryAllTargets()
	{
		if (this.isSelectLock)
		{
			return;
		}
		if (this.multiTargets.Count == 0)
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
			return;
		}
		List<WorkStateBase.TargetSelection>.Enumerator enumerator = this.multiTargets.GetEnumerator();
		List<int> cropIDs = new List<int>();
		while (enumerator.MoveNext())
		{
			WorkStateBase.TargetSelection current = enumerator.Current;
			Identity component = current.gameObject.GetComponent<Identity>();
			FarmController farmController = ManagerBase<FarmManager>.Instance.FindController(component.instanceID);
			cropIDs.Add((int)farmController.ID.id);
		}
		// Both requests share this reply, which unlocks every picked plot and returns to the basic
		// state whatever the result.
		Core.Action<FarmResult> act = delegate(FarmResult result)
		{
			IEnumerator<WorkStateBase.TargetSelection> enumerator2 = this.multiTargets.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				WorkStateBase.TargetSelection current2 = enumerator2.Current;
				Identity component2 = current2.gameObject.GetComponent<Identity>();
				FarmController farmController2 = ManagerBase<FarmManager>.Instance.FindController(component2.instanceID);
				farmController2.Locked = false;
			}
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		};
		if (this.useDia)
		{
			// The crystal request carries only the first picked plot's ID.
			NetworkHelper.SendFarmCropAddByDia(this.GetAssetBasket(), this.stuffRefID, cropIDs[0], act);
		}
		else
		{
			NetworkHelper.SendFarmCropAdd(this.GetAssetBasket(), this.stuffRefID, cropIDs, act);
		}
	}
}
