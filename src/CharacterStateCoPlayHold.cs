using System.Collections;
using UnityEngine;

/// <summary>
/// Holds a seat of a cooperative play: the actor plays its ready clip, then its hold clip until
/// the prop calls Unhold once every seat holds; then it plays start and loops idle until the end
/// state replaces it.
/// </summary>
public class CharacterStateCoPlayHold : CharacterState
{
	private readonly TraitPropFXActorCoPlay coPlay;
	private readonly TraitPropFXActorCoPlay.ActorPlay play;
	private bool holding = true;
	private E_CHARACTER_STATE phase = E_CHARACTER_STATE.COPLAY_READY;

	public CharacterStateCoPlayHold(TraitPropFXActorCoPlay coPlay, TraitPropFXActorCoPlay.ActorPlay play)
	{
		this.coPlay = coPlay;
		this.play = play;
	}

	public override E_CHARACTER_STATE ID
	{
		get { return phase; }
	}

	public void Unhold()
	{
		holding = false;
	}

	public override IEnumerator Run()
	{
		character.StopPathMove(false);
		coPlay.EnsureActorAnimationLoaded(character, play.animSet, play.readyClip);
		yield return new WaitForSeconds(character.ChangeCharacterAnimation(play.readyClip, false, true));
		phase = E_CHARACTER_STATE.COPLAY_HOLD;
		character.ChangeCharacterAnimation(play.holdClip, true, true);
		while (holding)
			yield return null;
		phase = E_CHARACTER_STATE.COPLAY_START;
		yield return new WaitForSeconds(character.ChangeCharacterAnimation(play.startClip, false, true));
		phase = E_CHARACTER_STATE.COPLAY_IDLE;
		character.ChangeCharacterAnimation(play.idleClip, true, true);
		while (true)
			yield return null;
	}
}
