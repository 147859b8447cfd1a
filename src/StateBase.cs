/// <summary>
/// A state that a StateManager holds, known by its ID.
/// </summary>
public class StateBase
{
	protected StateManager manager;

	public StateBase(int id)
	{
		ID = id;
	}

	public int ID { get; private set; }

	internal void Attach(StateManager manager)
	{
		this.manager = manager;
	}
}
