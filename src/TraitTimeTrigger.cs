using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls actions when the server clock reaches their times, checked every frame.
/// </summary>
public class TraitTimeTrigger : MonoBehaviour
{
	List<KeyValuePair<DateTime, GOAction>> triggers = new List<KeyValuePair<DateTime, GOAction>>();

	public void Run(DateTime at, GOAction action)
	{
		triggers.Add(new KeyValuePair<DateTime, GOAction>(at, action));
	}

	public void StopAll()
	{
		triggers.Clear();
	}

	void Update()
	{
		if (triggers.Count == 0)
		{
			return;
		}
		DateTime now = ManagerBase<NetworkManager>.Instance.Now;
		// Due triggers are taken out before any runs, so an action may add new ones.
		List<GOAction> due = null;
		for (int i = triggers.Count - 1; i >= 0; i--)
		{
			if (triggers[i].Key <= now)
			{
				(due ?? (due = new List<GOAction>())).Insert(0, triggers[i].Value);
				triggers.RemoveAt(i);
			}
		}
		if (due != null)
		{
			foreach (GOAction action in due)
			{
				action.Do();
			}
		}
	}
}
