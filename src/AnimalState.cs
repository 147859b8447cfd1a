using System.Collections;

/// <summary>
/// One thing a wild animal does (standing, running off, vanishing ...). The animal's queue runs
/// Run as a coroutine; the animal stands idle again when it ends.
/// </summary>
public abstract class AnimalState
{
	public abstract E_ANIMAL_STATE ID { get; }

	public abstract IEnumerator Run(AnimalObject animal);
}
