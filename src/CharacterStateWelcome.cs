using System.Collections;
using UnityEngine;

/// <summary>
/// Greets with a wave, as a newly made avatar does.
/// </summary>
public class CharacterStateWelcome : CharacterState
{
	public override E_CHARACTER_STATE ID
	{
		get { return E_CHARACTER_STATE.WELCOME; }
	}

	public override IEnumerator Run()
	{
		character.StopPathMove(false);
		yield return new WaitForSeconds(character.ChangeCharacterAnimation("welcome01", false, true));
	}
}
