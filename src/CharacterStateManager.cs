using UnityEngine;

/// <summary>
/// Runs one CharacterState at a time on its character. No state means the character is idle, or
/// walking while it has a path.
/// </summary>
public class CharacterStateManager
{
	private readonly CharacterBase character;
	private CharacterState current;
	private Coroutine routine;

	public CharacterStateManager(CharacterBase character)
	{
		this.character = character;
	}

	public CharacterState GetCurrentState()
	{
		return current;
	}

	/// <summary>
	/// Without force, a state of the same kind as the running one is ignored.
	/// </summary>
	public void ChangeState(CharacterState state, bool force)
	{
		if (!force && current != null && current.ID == state.ID)
			return;

		Stop();
		current = state;
		state.Setup(character);
		if (character.gameObject.activeInHierarchy)
			routine = character.StartCoroutine(state.Execute(this));
	}

	public void Stop()
	{
		if (current == null)
			return;
		if (routine != null)
			character.StopCoroutine(routine);
		var interrupted = current;
		current = null;
		routine = null;
		if (!interrupted.IsDone)
			interrupted.OnInterrupted();
	}

	internal void OnStateDone(CharacterState state)
	{
		if (current == state)
		{
			current = null;
			routine = null;
			character.OnStateDone();
		}
	}
}
