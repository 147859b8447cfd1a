using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's way into the job queues. Push queues a job on the main queue (JobManager), PushUI on
/// the UI queue, Push(job, true) on the system queue; PushIf queues only when its first argument
/// holds (true, or a handler or change list that is there). Run and RunIf run a job at once, to
/// its end, inside the calling job.
/// </summary>
public static class JobHelper
{
	private static JobManager Main
	{
		get { return LockableManagerBase<JobManager>.Instance; }
	}

	public static void Push(IEnumerator job)
	{
		Main.Push(job, false);
	}

	public static void Push(IJob job)
	{
		Push(Do(job));
	}

	public static void Push(IJob job, bool system)
	{
		if (system)
		{
			LockableManagerBase<SysJobManager>.Instance.Push(Do(job), false);
		}
		else
		{
			Push(job);
		}
	}

	public static void Push(Core.Action action)
	{
		Push(Call(action));
	}

	public static void Push(GOAction action)
	{
		// A null handler is queued as it is and fails when its turn comes, as a null action would.
		Push(Call(() => action.Do()));
	}

	public static void PushIf(bool condition, IEnumerator job)
	{
		if (condition)
		{
			Push(job);
		}
	}

	public static void PushIf(bool condition, Core.Action action)
	{
		if (condition)
		{
			Push(action);
		}
	}

	/// <summary>
	/// Queues the job when value is there: not null, and not an empty list.
	/// </summary>
	public static void PushIf(object value, IEnumerator job)
	{
		PushIf(IsThere(value), job);
	}

	public static void PushIf(object value, Core.Action action)
	{
		PushIf(IsThere(value), action);
	}

	/// <summary>
	/// Queues a UI job; first puts it ahead of the UI jobs already waiting.
	/// </summary>
	public static void PushUI(bool first, IEnumerator job)
	{
		LockableManagerBase<UIJobManager>.Instance.Push(job, first);
	}

	public static void PushUI(bool first, Core.Action action)
	{
		PushUI(first, Call(action));
	}

	/// <summary>
	/// Runs the job to its end now. What it yields is not waited for: a nested routine is run in
	/// place and anything else only marks a step.
	/// </summary>
	public static void Run(IEnumerator job)
	{
		IEnumerator routine = Guard(job);
		while (routine.MoveNext())
		{
		}
	}

	public static void Run(Core.Action action)
	{
		action();
	}

	public static void RunIf(bool condition, IEnumerator job)
	{
		if (condition)
		{
			Run(job);
		}
	}

	/// <summary>
	/// Holds the main queue; Unlock lets it go on.
	/// </summary>
	public static void Lock()
	{
		Main.Lock(true);
	}

	public static void Unlock()
	{
		Main.Lock(false);
	}

	/// <summary>
	/// Holds the main queue while a scene loads; Resume lets it go on.
	/// </summary>
	public static void Pause()
	{
		Main.Pause();
	}

	public static void Resume()
	{
		Main.Resume();
	}

	/// <summary>
	/// Drops the jobs waiting on the main and UI queues and lifts the main queue's lock, for a
	/// fresh start at login.
	/// </summary>
	public static void Clear()
	{
		Main.Clear();
		Main.Lock(false);
		LockableManagerBase<UIJobManager>.Instance.Clear();
	}

	/// <summary>
	/// Steps the job and the routines it yields, passing their waits on to the caller. An
	/// exception ends the job and is logged, so the queue that runs it goes on.
	/// </summary>
	public static IEnumerator Guard(IEnumerator job)
	{
		Stack<IEnumerator> routines = new Stack<IEnumerator>();
		routines.Push(job);
		while (routines.Count > 0)
		{
			IEnumerator top = routines.Peek();
			bool more;
			try
			{
				more = top.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				yield break;
			}

			if (more == false)
			{
				routines.Pop();
			}
			else if (top.Current is IEnumerator)
			{
				routines.Push((IEnumerator)top.Current);
			}
			else
			{
				yield return top.Current;
			}
		}
	}

	private static bool IsThere(object value)
	{
		ICollection list = value as ICollection;
		return value != null && (list == null || list.Count > 0);
	}

	private static IEnumerator Do(IJob job)
	{
		yield return job.Do();
	}

	private static IEnumerator Call(Core.Action action)
	{
		// The handlers that the requests hand on are optional and often null.
		if (action != null)
		{
			action();
		}
		yield break;
	}
}
