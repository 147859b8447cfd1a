using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A queue of jobs run one after another, frame by frame, by a coroutine on its own JobRunner.
/// Each frame the jobs queued before that frame's turn are started in order; a job that yields
/// holds the queue until it ends, and a job pushed by a running job waits for a later turn. A
/// paused or locked queue keeps its jobs until it is resumed or unlocked. A job that throws is
/// logged and the queue goes on with the next one.
/// </summary>
public abstract class JobManagerBase<T> : LockableManagerBase<T> where T : JobManagerBase<T>, new()
{
	private LinkedList<IEnumerator> jobs = new LinkedList<IEnumerator>();
	private JobRunner runner;
	private bool paused;

	public override void Awake()
	{
		EnsureRunner();
	}

	public void Push(IEnumerator job, bool first)
	{
		if (first)
		{
			jobs.AddFirst(job);
		}
		else
		{
			jobs.AddLast(job);
		}
		EnsureRunner();
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
		EnsureRunner();
	}

	public override void Lock(bool locked)
	{
		base.Lock(locked);
		EnsureRunner();
	}

	public void Clear()
	{
		jobs.Clear();
	}

	/// <summary>
	/// The runner lives apart from the scenes, so a scene load does not drop the queue; it is
	/// made again if it was destroyed anyway.
	/// </summary>
	private void EnsureRunner()
	{
		if (runner != null)
		{
			return;
		}

		GameObject go = new GameObject(typeof(T).Name);
		Object.DontDestroyOnLoad(go);
		runner = go.AddComponent<JobRunner>();
		runner.StartCoroutine(RunJobs());
	}

	private IEnumerator RunJobs()
	{
		while (true)
		{
			// Yields first, so a push never runs its job inside the pushing call.
			yield return null;

			int turn = jobs.Count;
			while (turn-- > 0 && jobs.Count > 0 && paused == false && IsLocked() == false)
			{
				IEnumerator job = jobs.First.Value;
				jobs.RemoveFirst();
				yield return JobHelper.Guard(job);
			}
		}
	}
}
