using System.Collections;
using UnityEngine;

/// <summary>
/// The animal was kicked away: it plays its hit clip, then runs off a few cells from where it
/// stood.
/// </summary>
public class AnimalStateKickSuccess : AnimalState
{
	const float RunDistance = 4f;

	public override E_ANIMAL_STATE ID
	{
		get { return E_ANIMAL_STATE.KICKSUCCESS; }
	}

	public override IEnumerator Run(AnimalObject animal)
	{
		float length = animal.PlayClip("damage01", false);
		yield return new WaitForSeconds(length);

		yield return animal.MoveTo(animal.GetLogicPos() + AnimalObject.RandomOffset(RunDistance), true);
	}
}
