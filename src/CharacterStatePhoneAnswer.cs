using System.Collections;
using UnityEngine;

/// <summary>
/// Picks up the phone for a phone quest and holds it to the ear while the quest's talk runs.
/// </summary>
public class CharacterStatePhoneAnswer : CharacterState
{
	private readonly int questRefID;

	public CharacterStatePhoneAnswer(int questRefID)
	{
		this.questRefID = questRefID;
	}

	public int QuestRefID
	{
		get { return questRefID; }
	}

	public override E_CHARACTER_STATE ID
	{
		get { return E_CHARACTER_STATE.PHONE_ANSWER; }
	}

	/// <summary>
	/// Holds the phone as long as the dialog of the call is open.
	/// </summary>
	public override IEnumerator Run()
	{
		character.StopPathMove(false);
		yield return new WaitForSeconds(character.ChangeCharacterAnimation("phone_answer01", false, true));
		character.ChangeCharacterAnimation("phone_talk01", true, true);
		while (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Dialog Widget"))
			yield return null;
		yield return new WaitForSeconds(character.ChangeCharacterAnimation("phone_end01", false, true));
	}
}
