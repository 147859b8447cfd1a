using System.Collections;

/// <summary>
/// A state that runs as a coroutine while it is current (StateManager.Update steps it).
/// </summary>
public abstract class StateBaseEx : StateBase
{
	protected StateBaseEx(int id)
		: base(id)
	{
	}

	public abstract IEnumerator Run();
}
