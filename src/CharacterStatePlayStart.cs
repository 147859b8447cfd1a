using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a prop's actor part (start, idle, end) at its action point. onStarted runs when the
/// start clip ends, onIdle when idling begins, onEnded after the end clip.
/// </summary>
public class CharacterStatePlayStart : CharacterState
{
	private readonly TraitPropFXActorPlay prop;
	private readonly Transform point;
	private readonly Core.Action onStarted;
	private readonly Core.Action onIdle;
	private readonly Core.Action onEnded;

	public CharacterStatePlayStart(TraitPropFXActorPlay prop, Transform point, Core.Action onStarted, Core.Action onIdle, Core.Action onEnded)
	{
		this.prop = prop;
		this.point = point;
		this.onStarted = onStarted;
		this.onIdle = onIdle;
		this.onEnded = onEnded;
	}

	public override E_CHARACTER_STATE ID
	{
		get { return E_CHARACTER_STATE.PLAY_START; }
	}

	public override IEnumerator Run()
	{
		character.StopPathMove(false);
		character.targetAngle = point.eulerAngles.y;
		prop.EnsureActorAnimationLoaded(character, prop.actorStartClip);
		prop.Play();
		yield return new WaitForSeconds(character.ChangeCharacterAnimation(prop.actorStartClip, false, true));
		if (onStarted != null)
			onStarted();

		float idle = character.ChangeCharacterAnimation(prop.actorIdleClip, false, true);
		if (onIdle != null)
			onIdle();
		yield return new WaitForSeconds(idle);

		prop.Stop();
		yield return new WaitForSeconds(character.ChangeCharacterAnimation(prop.actorEndClip, false, true));
		if (onEnded != null)
			onEnded();
	}
}
