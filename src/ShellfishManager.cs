/*
 * Tracks live shellfish controllers by instance ID, a pool of free wild-shellfish field slots, and
 * a spawn controller holding shellfish data that is not yet spawned. Update drives the spawn
 * controller, which calls CreateController for each entry once its state is no longer Idle.
 * LoadSlots fills the slot pool, GetEmptySlot takes a random slot out of it, and DestroyController
 * puts the slot back. World events pass player level-ups on to every controller and reset physics
 * after leaving the current town. UnloadTown clears all three structures.
 */
using UnityEngine;
using QuavaRix.Blueprint;
using System.Collections.Generic;
using System;

public class ShellfishManager : ManagerBase<ShellfishManager>, EventListener, IUpdatable
{
	Dictionary<InstanceID, ShellfishController> ctrls = new Dictionary<InstanceID, ShellfishController>();
	List<int> emptySlots = new List<int>();
	ShellfishSpawnController spawnCtrl = new ShellfishSpawnController();

	public ShellfishManager()
	{
	}

	public override void Awake()
	{
		ManagerBase<WorldEventManager>.Instance.AddEventListener(this);
	}

	public void Update()
	{
		spawnCtrl.Update();
	}

	public override void UnloadTown()
	{
		ClearAll();
	}

	public void LoadSlots()
	{
		// The pool is cleared first, so calling this again does not add slots twice. Every field
		// slot whose blueprint type is WildShellfish is added.
		emptySlots.Clear();
		foreach (KeyValuePair<int, FieldSlot> item in ManagerBase<DataManager>.Instance.FieldSlots)
		{
			FieldSlot fldSlot = item.Value;
			if (BlueprintStorage.Instance.Tables.FieldSlot[fldSlot.slotIndex].Type == FieldSlotType.WildShellfish)
			{
				emptySlots.Add(fldSlot.slotIndex);
			}
		}
	}

	public int GetEmptySlot()
	{
		// Random.Range excludes its upper bound, so with 3 slots the index is 0, 1 or 2. With an
		// empty pool the index is 0 and List indexing throws, so at least one slot must remain.
		int retIndex = UnityEngine.Random.Range(0, emptySlots.Count);
		int retSlotId = emptySlots[retIndex];
		emptySlots.RemoveAt(retIndex);
		return retSlotId;
	}

	public ShellfishController CreateController(ShellfishData data)
	{
		ShellfishController ctrl = new ShellfishController(data);
		// The indexer overwrites an existing entry with the same ID instead of throwing.
		ctrls[ctrl.ID] = ctrl;
		return ctrl;
	}

	public void DestroyController(InstanceID instanceId)
	{
		// Pending spawn data is dropped first, so a shellfish that has not spawned yet is never
		// created later, even when no live controller exists.
		spawnCtrl.Remove(instanceId);

		ShellfishController ctrl = FindController(instanceId);
		if (ctrl != null)
		{
			// The slot goes back into the pool only when a live controller was found.
			emptySlots.Add(ctrl.GetData().SlotId);
			ctrl.Despawn();
			ctrls.Remove(instanceId);
		}
	}

	public void AddDelayObject(InstanceID instance, ShellfishData data)
	{
		spawnCtrl.Add(instance, data);
	}

	private void ClearAll()
	{
        // Pending data is cleared first, so nothing can spawn after the unload.
        spawnCtrl.Clear();
        foreach (var item in ctrls)
		{
			var ctrl = item.Value;
			ctrl.Despawn();
		}
		ctrls.Clear();
		emptySlots.Clear();
	}

	public ShellfishController FindController(InstanceID instanceId)
	{
		ShellfishController ctrl;
		if (ctrls.TryGetValue(instanceId, out ctrl))
		{
			return ctrl;
		}
		return null;
	}

	/// <summary>
	/// The action must not add or remove controllers, because changing a Dictionary during foreach
	/// throws InvalidOperationException.
	/// </summary>
	public void ForEach(Core.Action<ShellfishController> action)
	{
		foreach (var item in ctrls)
		{
			var ctrl = item.Value;
			action.Invoke(ctrl);
		}
	}

	public List<ShellfishController> FindAllController(GridRect gridRect)
	{
		List<ShellfishController> list = new List<ShellfishController>();

		foreach (var item in ctrls)
		{
			var ctrl = item.Value;
			var data = ctrl.GetPosData();
			int gridX = data.GridPos.gridX;
			int gridY = data.GridPos.gridY;

			// Only the controller's own grid cell is tested, as a one-cell rectangle, not its full
			// area.
			var rc = new GridRect(gridX, gridX, gridY, gridY);
			if (gridRect.IsInRect(rc))
			{
				list.Add(ctrl);
			}
		}

		return list;
	}

	public bool OnMessage(EventBase msg)
	{
		if (msg is WorldEvent)
		{
			var evt = (E_WORLD_EVENT)msg.MsgType;
			switch (evt)
			{
			case E_WORLD_EVENT.PLAYER_LEVEL_UP:
				OnLevelUp();
                break;

            case E_WORLD_EVENT.SCENE_PREPARING:
                {
                    OutdoorSceneChangedEventArgs args = msg.GetParam(0) as OutdoorSceneChangedEventArgs;
                    if (args != null)
                    {
                        if (args.prevTownID == ManagerBase<DataManager>.Instance.GetTown().ID)
							OnResetWorldPosition();
                    }
                }
                break;
			}
		}
		return false;
	}

	private void OnLevelUp()
	{
		foreach (var item in ctrls)
		{
			var ctrl = item.Value;
			ctrl.OnLevelUp();
		}
	}

	private void OnResetWorldPosition()
	{
		foreach (var item in ctrls)
		{
			var ctrl = item.Value;
			ctrl.ResetPhysics();
		}
	}
}
