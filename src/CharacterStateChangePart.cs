using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the turn-around that shows off a part just changed.
/// </summary>
public class CharacterStateChangePart : CharacterState
{
	public override E_CHARACTER_STATE ID
	{
		get { return E_CHARACTER_STATE.CHANGE_PART; }
	}

	public override IEnumerator Run()
	{
		character.StopPathMove(false);
		yield return new WaitForSeconds(character.ChangeCharacterAnimation("change_part01", false, true));
	}
}
