using System.Collections;
using UnityEngine;

/// <summary>
/// Plays one clip: once, then done, or looping until another state comes.
/// </summary>
public class CharacterStatePlayAnim : CharacterState
{
	private readonly string clipName;
	private readonly bool loop;

	public CharacterStatePlayAnim(string clipName, bool loop)
	{
		this.clipName = clipName;
		this.loop = loop;
	}

	public override E_CHARACTER_STATE ID
	{
		get { return E_CHARACTER_STATE.PLAY_ANIM; }
	}

	public override IEnumerator Run()
	{
		character.StopPathMove(false);
		float length = character.ChangeCharacterAnimation(clipName, loop, true);
		if (loop)
		{
			while (true)
				yield return null;
		}
		yield return new WaitForSeconds(length);
	}
}
