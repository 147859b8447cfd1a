using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Waits for cutscene and tutorial coroutines: yield return one of these.
/// </summary>
public static class Yielders
{
	/// <summary>
	/// Waits, a frame at a time, until the condition holds.
	/// </summary>
	public static IEnumerator WaitUntil(Func<bool> condition)
	{
		while (condition() == false)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Waits until the condition holds or the time is up, whichever comes first; realtime counts
	/// unscaled seconds.
	/// </summary>
	public static IEnumerator WaitUntil(bool realtime, float seconds, Func<bool> condition)
	{
		float start = realtime ? Time.realtimeSinceStartup : Time.time;
		while (condition() == false && (realtime ? Time.realtimeSinceStartup : Time.time) - start < seconds)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Runs the step once a frame until the condition holds.
	/// </summary>
	public static IEnumerator DoUntil(Core.Action step, Func<bool> condition)
	{
		while (condition() == false)
		{
			step();
			yield return null;
		}
	}
}
