using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs callbacks later: RunAt at a server time (NetworkManager.Now), RunAfter after some real
/// seconds. Update fires the timers that are due, in the order they were set; leaving the game
/// drops the rest.
/// </summary>
public class TimerManager : ManagerBase<TimerManager>, IUpdatable
{
	private class Timer : ITimer
	{
		public Func<bool> isDue;
		public Core.Action<ITimer> callback;
		public bool cancelled;

		public void Cancel()
		{
			cancelled = true;
		}
	}

	private List<Timer> timers = new List<Timer>();

	public ITimer RunAt(DateTime serverTime, Core.Action<ITimer> callback)
	{
		return Add(() => ManagerBase<NetworkManager>.Instance.Now >= serverTime, callback);
	}

	public ITimer RunAfter(float seconds, Core.Action<ITimer> callback)
	{
		float dueTime = Time.realtimeSinceStartup + seconds;
		return Add(() => Time.realtimeSinceStartup >= dueTime, callback);
	}

	public void Update()
	{
		// Timers set by a callback wait for the next frame.
		foreach (Timer timer in timers.ToArray())
		{
			if (timer.cancelled == false && timer.isDue())
			{
				timer.cancelled = true;
				timer.callback(timer);
			}
		}
		timers.RemoveAll(timer => timer.cancelled);
	}

	public override void UnloadGame()
	{
		timers.Clear();
	}

	private ITimer Add(Func<bool> isDue, Core.Action<ITimer> callback)
	{
		Timer timer = new Timer { isDue = isDue, callback = callback };
		timers.Add(timer);
		return timer;
	}
}
