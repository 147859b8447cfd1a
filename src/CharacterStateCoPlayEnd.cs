using System.Collections;
using UnityEngine;

/// <summary>
/// Ends a cooperative play: the actor plays its end clip and steps off to the seat's end point.
/// </summary>
public class CharacterStateCoPlayEnd : CharacterState
{
	private readonly TraitPropFXActorCoPlay coPlay;
	private readonly Transform end;

	public CharacterStateCoPlayEnd(TraitPropFXActorCoPlay coPlay, Transform end)
	{
		this.coPlay = coPlay;
		this.end = end;
	}

	public override E_CHARACTER_STATE ID
	{
		get { return E_CHARACTER_STATE.COPLAY_END; }
	}

	public override IEnumerator Run()
	{
		var play = coPlay.actorPlaySets[coPlay.actionPoint.GetOccupantIndex(character)];
		yield return new WaitForSeconds(character.ChangeCharacterAnimation(play.endClip, false, true));
		if (end != null)
		{
			character.SetPosition(MathFunctions.GetLogicPosByPhysicPos(character.isOutdoor, end.position));
			character.SetAngle(end.eulerAngles.y);
			character.targetAngle = end.eulerAngles.y;
		}
	}
}
