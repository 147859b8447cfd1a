using System.Collections.Generic;

/// <summary>
/// Keeps the town's prop effects so they can be held still together, e.g. while the player places
/// objects. A held effect's queued sequence (its TraitCoroutineQ) stops where it is and goes on when
/// resumed; an effect added while paused is held at once.
/// </summary>
public class PropFXManager : ManagerBase<PropFXManager>
{
	#region operations

	public PropFXManager()
	{
	}

	public override void UnloadTown()
	{
		fxs.Clear();
		paused = false;
	}

	/// <summary>
	/// Each prop effect adds itself when it is set up and removes itself when it goes.
	/// </summary>
	public void Add(TraitPropFX fx)
	{
		if (!fxs.Contains(fx))
		{
			fxs.Add(fx);
			if (paused)
			{
				Hold(fx, true);
			}
		}
	}

	public void Remove(TraitPropFX fx)
	{
		fxs.Remove(fx);
	}

	public void Pause()
	{
		paused = true;
		HoldAll(true);
	}

	public void Resume()
	{
		paused = false;
		HoldAll(false);
	}

	/// <summary>
	/// Effects whose object was destroyed without removing itself are dropped here.
	/// </summary>
	private void HoldAll(bool hold)
	{
		fxs.RemoveAll(fx => fx == null);
		foreach (TraitPropFX fx in fxs)
		{
			Hold(fx, hold);
		}
	}

	private static void Hold(TraitPropFX fx, bool hold)
	{
		TraitCoroutineQ queue = fx.GetComponent<TraitCoroutineQ>();
		if (queue == null)
		{
			return;
		}
		if (hold)
		{
			queue.Pause();
		}
		else
		{
			queue.Resume();
		}
	}

	#endregion

	#region attributes

	private List<TraitPropFX> fxs = new List<TraitPropFX>();
	private bool paused;

	#endregion
}
