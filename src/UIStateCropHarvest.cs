/*
 * Handles dragging across farm plots to harvest them in one request. Each plot that passes
 * OnCheckTarget and the silo capacity check is locked and gets a reward effect queued in the
 * shared asset basket. TryAllTargets sends every selected plot's ID and the per-crop counts, and
 * the reply unlocks the plots and returns to the basic state. isSelectLock stops further picking
 * once capacity runs out.
 */
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

public class UIStateCropHarvest : WorkStateBase
{
	private int expBoost;

	public UIStateCropHarvest(GameObject firstTarget)
		: base(UIState.CropHarvest)
	{
		this.firstTarget = firstTarget;
		// The farm skill boost is read once here and passed to every reward effect.
		this.expBoost = ManagerBase<DataManager>.Instance.GetMyAvatar().GetSkillExpBoost(SkillType.Farm);
	}

	public override float zoomRate
	{
		get
		{
			return 0f;
		}
	}

	protected override bool OnCheckTarget(GameObject target)
	{
		if (this.isSelectLock)
		{
			return false;
		}
		Identity component = target.GetComponent<Identity>();
		FarmController farmController = ManagerBase<FarmManager>.Instance.FindController(component.instanceID);
		if (farmController != null)
		{
			FarmData data = farmController.GetData();
			// OnAddTarget locks each picked plot, so this check refuses a plot picked earlier as
			// well as one without a harvestable crop.
			return !farmController.Locked && data.HasCrop() && data.CanHavest();
		}
		return false;
	}

	protected override bool OnCheckStorage(GameObject target, out StuffType storageType)
	{
		storageType = StuffType.Silo;
		Identity component = target.GetComponent<Identity>();
		FarmController farmController = ManagerBase<FarmManager>.Instance.FindController(component.instanceID);
		StorageStuffData seedStorage = ManagerBase<DataManager>.Instance.GetMyAvatar().SeedStorage;
		// Capacity must cover the stored items, the items already queued in the basket and this
		// plot's fruit quantity. Capacity 100 with 90 stored and 6 queued takes a 3-fruit plot
		// (99) but not a 5-fruit one (101).
		bool flag = seedStorage.Capacity >= seedStorage.TotalCount + this.GetAssetBasket().GetSiloItemCount() + this.GetReservedSiloStorage(farmController);
		if (!flag)
		{
			// TryAllTargets runs before the lock is set because it returns at once while
			// isSelectLock is true. The plots picked so far are sent, and picking ends.
			this.TryAllTargets();
			this.isSelectLock = true;
		}
		return flag;
	}

	protected override void OnAddTarget(WorkStateBase.TargetSelection ts)
	{
		if (this.firstTarget != null && this.firstTarget == ts.gameObject)
		{
			this.firstTarget = null;
		}
		Identity component = ts.gameObject.GetComponent<Identity>();
		FarmController farmController = ManagerBase<FarmManager>.Instance.FindController(component.instanceID);
		farmController.Locked = true;
		int iD = farmController.GetData().CropRef.ID;
		Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[iD];
		short reservedSiloStorage = this.GetReservedSiloStorage(farmController);
		// The reward effect gets the fruit quantity and half of it rounded down, e.g. 5 and 2.
		ManagerBase<AssetChangesetManager>.Instance.EnqueueRewardEffectStuffInField(this.GetAssetBasket(), farmController.GetGameObject(), stuff, reservedSiloStorage, reservedSiloStorage / 2, this.expBoost);
		ManagerBase<SoundManager>.Instance.PlayGameObject(-1, "3D-Plant-Shake", 0.8f, false, ts.gameObject);
	}

	public short GetReservedSiloStorage(FarmController farmCtrl)
	{
		return farmCtrl.GetData().CropRef.FruitQty;
	}

	public override void Leave()
	{
		// In the TownIdle scene this returns early: the plots stay locked and base.Leave is not
		// called.
		if (GameManager.CurrentScene == SceneType.TownIdle)
		{
			return;
		}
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
		List<int> cropIDs = new List<int>();
		Dictionary<int, int> cropCounts = new Dictionary<int, int>();
		List<WorkStateBase.TargetSelection>.Enumerator enumerator = this.multiTargets.GetEnumerator();
		while (enumerator.MoveNext())
		{
			WorkStateBase.TargetSelection current = enumerator.Current;
			Identity component = current.gameObject.GetComponent<Identity>();
			FarmController farmController = ManagerBase<FarmManager>.Instance.FindController(component.instanceID);
			// cropIDs collects each plot's farm ID, and cropCounts counts plots per crop ref.
			// Three plots of crop 7 and one of crop 9 give {7: 3, 9: 1}.
			cropIDs.Add((int)farmController.ID.id);
			int iD = farmController.GetData().CropRef.ID;
			int num;
			if (cropCounts.TryGetValue(iD, out num))
			{
				cropCounts[iD] = num + 1;
			}
			else
			{
				cropCounts.Add(iD, 1);
			}
		}
		// The request carries the position of the last selected plot.
		NetworkHelper.SendFarmCropCollect(this.GetAssetBasket(), cropIDs, cropCounts, this.multiTargets[this.multiTargets.Count - 1].gameObject.transform.position, delegate(FarmResult result)
		{
			IEnumerator<WorkStateBase.TargetSelection> enumerator3 = this.multiTargets.GetEnumerator();
			while (enumerator3.MoveNext())
			{
				WorkStateBase.TargetSelection current3 = enumerator3.Current;
				Identity component3 = current3.gameObject.GetComponent<Identity>();
				FarmController farmController2 = ManagerBase<FarmManager>.Instance.FindController(component3.instanceID);
				farmController2.Locked = false;
				if (result != FarmResult.Success)
				{
					// On any result other than Success, the changeset manager is flushed once per
					// selected plot.
					ManagerBase<AssetChangesetManager>.Instance.Flush();
				}
			}
			// A silo that filled during the drag has put its full screen up meanwhile: it stays.
			if (ManagerBase<UIManager>.Instance.GetUIStateBase() == this)
			{
				ManagerBase<UIManager>.Instance.ChangeToBasicState();
			}
		});
	}
}
