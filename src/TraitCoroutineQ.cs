using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the object's queued routines one after another, each starting when the one before it ends.
/// While paused, neither the running routine nor the queue moves on.
/// </summary>
public class TraitCoroutineQ : MonoBehaviour
{
	Queue<IEnumerator> routines = new Queue<IEnumerator>();
	bool running;
	bool paused;

	public void Enqueue(IEnumerator routine)
	{
		routines.Enqueue(routine);
	}

	public bool HasRoutines()
	{
		return running || routines.Count > 0;
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	/// <summary>
	/// Drops the running routine and everything queued behind it.
	/// </summary>
	public void StopAll()
	{
		StopAllCoroutines();
		routines.Clear();
		running = false;
	}

	void Update()
	{
		if (paused || running || routines.Count == 0)
		{
			return;
		}
		running = true;
		StartCoroutine(Step(routines.Dequeue()));
	}

	IEnumerator Step(IEnumerator routine)
	{
		while (true)
		{
			while (paused)
			{
				yield return null;
			}
			if (!routine.MoveNext())
			{
				break;
			}
			yield return routine.Current;
		}
		running = false;
	}

	void OnDisable()
	{
		// Coroutines stop with the object, so the routine that was running is dropped.
		running = false;
	}
}
