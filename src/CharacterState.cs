using System.Collections;

/// <summary>
/// One thing a character is doing (waving, playing a clip, holding a seat ...). Run plays it as a
/// coroutine on the character; when Run ends the state is done and the character stands idle.
/// </summary>
public abstract class CharacterState
{
	protected CharacterBase character;

	public abstract E_CHARACTER_STATE ID { get; }

	public bool IsDone { get; private set; }

	public void Setup(CharacterBase character)
	{
		this.character = character;
	}

	public abstract IEnumerator Run();

	/// <summary>
	/// Called when another state replaces this one before Run ended.
	/// </summary>
	public virtual void OnInterrupted()
	{
	}

	internal IEnumerator Execute(CharacterStateManager manager)
	{
		yield return Run();
		IsDone = true;
		manager.OnStateDone(this);
	}
}
