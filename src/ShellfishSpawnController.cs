/*
 * Holds shellfish data waiting to spawn, keyed by instance ID. Every three seconds of RealTime it
 * passes each entry whose state is not Idle to ShellfishManager.CreateController and drops that
 * entry. Idle entries stay until a later check.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShellfishSpawnController : ObjectController
{
	private const float UpdateInterval = 3f;

	Dictionary<InstanceID, ShellfishData> shellfishes = new Dictionary<InstanceID, ShellfishData>();
	List<InstanceID> delList = new List<InstanceID>();
	float updateDelta;

	public ShellfishSpawnController()
	{
	}

	public void Clear()
	{
		delList.Clear();
		shellfishes.Clear();
	}

	public void Add(InstanceID instanceId, ShellfishData data)
	{
		// Adding an ID again replaces its earlier data.
		shellfishes[instanceId] = data;
	}

	public void Remove(InstanceID instanceId)
	{
		shellfishes.Remove(instanceId);
	}

	public void Update()
	{
		updateDelta += RealTime.deltaTime;
		if (updateDelta < UpdateInterval)
		{
			return;
		}

		foreach (var item in shellfishes)
		{
			// 조건이 준비되지 않으면 무시
			if (item.Value.State == ShellfishState.Idle)
				continue;

			ManagerBase<ShellfishManager>.Instance.CreateController(item.Value);
			// Spawned keys are collected and removed after the loop, because removing from a
			// Dictionary during foreach throws.
			delList.Add(item.Key);
		}

		// 스폰된 아이템 삭제
		for (int i = 0; i < delList.Count; i++)
		{
			shellfishes.Remove(delList[i]);
		}
		delList.Clear();
		// The timer is reset to 0 rather than reduced by the interval, so any excess is lost: at
		// 3.2 s the next check comes after another full 3 s.
		updateDelta = 0f;
	}
}
