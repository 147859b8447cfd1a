using System.Collections;

/// <summary>
/// Holds one state at a time and steps the running one's coroutine once per Update, which its
/// owner calls every frame. Without reset, a state with the current state's ID is ignored.
/// </summary>
public class StateManager
{
	private StateBase current;
	private IEnumerator routine;

	public void ChangeState(StateBase state, bool reset)
	{
		if (reset == false && current != null && current.ID == state.ID)
		{
			return;
		}

		state.Attach(this);
		OnSetupState(state, reset);
		current = state;
		StateBaseEx running = state as StateBaseEx;
		routine = running != null ? JobHelper.Guard(running.Run()) : null;
	}

	public void Update()
	{
		IEnumerator stepping = routine;
		if (stepping != null && stepping.MoveNext() == false && routine == stepping)
		{
			routine = null;
		}
	}

	/// <summary>
	/// Called before a state becomes current, to hand it what it works on.
	/// </summary>
	protected virtual void OnSetupState(StateBase state, bool reset)
	{
	}
}
