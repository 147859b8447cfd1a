/*
 * Plays character emotion animations as states driven by a state manager. Each EmotionState
 * subclass fixes one E_EMOTION_STATE, whose lowercased name plus "01" picks the animation. Run
 * plays that animation, works out how long to hold it from the loop type and the requested length,
 * waits, then switches the manager to EmotionStateDefault. The manager holds the character and
 * passes it to each state through Setup, which must run before Run because Run uses the character.
 */
using System.Collections;
using UnityEngine;


/// <summary>
/// Binds every state it sets up to the single CharacterBase given at construction.
/// </summary>
public class EmotionStateManager : StateManager
{
	private CharacterBase character;
	
	public EmotionStateManager(CharacterBase character)
	{
		this.character = character;
	}

	/// <summary>
	/// The cast means any StateBase that is not an EmotionState throws InvalidCastException here.
	/// </summary>
	protected override void OnSetupState(StateBase state, bool reset)
	{
		((EmotionState)state).Setup(character);
	}
	/// <summary>
	/// Overload that always passes false as the second argument to the base ChangeState.
	/// </summary>
	public void ChangeState(StateBase state)
	{
		ChangeState(state, false);
	}
}


public class EmotionState : StateBaseEx
{
	protected CharacterBase character;
	/// <summary>
	/// Requested hold time; CalculateStateLength may overwrite it once the animation length is
	/// known.
	/// </summary>
	protected float length;
	protected E_EMOTION_LOOP_TYPE loopType;
	/// <summary>
	/// The enum value becomes the base state ID, which Run converts back to build the animation
	/// name.
	/// </summary>
	public EmotionState(E_EMOTION_STATE state, E_EMOTION_LOOP_TYPE loop_type, float length) :
		base((int)state) 
	{
		this.loopType = loop_type;
		this.length = length;
	}
	public void Setup(CharacterBase character)
	{
		this.character = character;
	}
	public override IEnumerator Run()
	{
		// For example, E_EMOTION_STATE.HANDKISS yields "handkiss01".
		var animName = ((E_EMOTION_STATE)ID).ToString().ToLower() + "01";
		// The returned value is treated as the animation's length and decides the wait below.
		var anim_length = character.ChangeCharacterAnimation(animName, false, false);
		CalculateStateLength(anim_length);
		yield return	new StateWaitForSeconds(length);
		// After the wait the state always hands over to the default state, ending the emotion;
		// with an infinite length this line is never reached.
		manager.ChangeState(new EmotionStateDefault(), false);
	}

	/// <summary>
	/// ONCE holds for exactly one animation length and ignores the constructor length. LOOP keeps a
	/// positive constructor length and falls back to one animation length for zero or negative
	/// values. Any other loop type holds forever. For example, LOOP with length 5 and a 1.2
	/// animation waits 5, while LOOP with length 0 waits 1.2.
	/// </summary>
	public void CalculateStateLength(float anim_length)
	{
		if(loopType == E_EMOTION_LOOP_TYPE.ONCE)
		{
			length = anim_length;
		}
		else if(loopType == E_EMOTION_LOOP_TYPE.LOOP)
		{
			if(length <= 0)
			{
				length = anim_length;
			}
		}
		else
		{
			length = float.PositiveInfinity;
		}
	}
}
public class EmotionStateDefault : EmotionState
{
	/// <summary>
	/// Built with LOOP and infinite length, but Run is overridden to end at once, so it plays no
	/// animation and never schedules another change; it stays until something else changes the
	/// state.
	/// </summary>
	public EmotionStateDefault() :
		base(E_EMOTION_STATE.DEFAULT, E_EMOTION_LOOP_TYPE.LOOP, float.PositiveInfinity) { }
	public override IEnumerator Run(){ yield break; }
}
/// <summary>
/// Each subclass below only fixes its E_EMOTION_STATE; loop type and length come from the caller,
/// so EmotionStateSmile plays "smile01" for as long as CalculateStateLength allows.
/// </summary>
public class EmotionStateSmile : EmotionState
{
	public EmotionStateSmile(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.SMILE, loop_type, length) { }
}
public class EmotionStateJoy : EmotionState
{
	public EmotionStateJoy(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.JOY, loop_type, length) { }
}
public class EmotionStateAngry : EmotionState
{
	public EmotionStateAngry(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.ANGRY, loop_type, length) { }
}
public class EmotionStateSad : EmotionState
{
	public EmotionStateSad(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.SAD, loop_type, length) { }
}
public class EmotionStateConfusion : EmotionState
{
	public EmotionStateConfusion(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.CONFUSION, loop_type, length) { }
}
public class EmotionStateQuestion : EmotionState
{
	public EmotionStateQuestion(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.QUESTION, loop_type, length) { }
}
public class EmotionStateBoring : EmotionState
{
	public EmotionStateBoring(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.BORING, loop_type, length) { }
}
public class EmotionStatePain : EmotionState
{
	public EmotionStatePain(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.PAIN, loop_type, length) { }
}
public class EmotionStateLoneliness : EmotionState
{
	public EmotionStateLoneliness(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.LONELINESS, loop_type, length) { }
}
public class EmotionStateYes : EmotionState
{
	public EmotionStateYes(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.YES, loop_type, length) { }
}
public class EmotionStateNo : EmotionState
{
	public EmotionStateNo(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.NO, loop_type, length) { }
}
public class EmotionStateLaughter : EmotionState
{
	public EmotionStateLaughter(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.LAUGHTER, loop_type, length) { }
}
public class EmotionStateRolling : EmotionState
{
	public EmotionStateRolling(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.ROLLING, loop_type, length) { }
}
public class EmotionStateKiss : EmotionState
{
	public EmotionStateKiss(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.KISS, loop_type, length) { }
}
public class EmotionStateHandKiss : EmotionState
{
	public EmotionStateHandKiss(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.HANDKISS, loop_type, length) { }
}
public class EmotionStatePretty : EmotionState
{
	public EmotionStatePretty(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.PRETTY, loop_type, length) { }
}
public class EmotionStateGreeting : EmotionState
{
	public EmotionStateGreeting(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.GREETING, loop_type, length) { }
}
public class EmotionStateBow : EmotionState
{
	public EmotionStateBow(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.BOW, loop_type, length) { }
}
public class EmotionStateFrustration : EmotionState
{
	public EmotionStateFrustration(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.FRUSTRATION, loop_type, length) { }
}
public class EmotionStateShy : EmotionState
{
	public EmotionStateShy(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.SHY, loop_type, length) { }
}
public class EmotionStateThink : EmotionState
{
	public EmotionStateThink(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.THINK, loop_type, length) { }
}
public class EmotionStateTease : EmotionState
{
	public EmotionStateTease(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.TEASE, loop_type, length) { }
}
public class EmotionStateScare : EmotionState
{
	public EmotionStateScare(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.SCARE, loop_type, length) { }
}
public class EmotionStateSurprise : EmotionState
{
	public EmotionStateSurprise(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.SURPRISE, loop_type, length) { }
}
public class EmotionStateApplaud : EmotionState
{
	public EmotionStateApplaud(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.APPLAUD, loop_type, length) { }
}
public class EmotionStateApology : EmotionState
{
	public EmotionStateApology(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.APOLOGY, loop_type, length) { }
}
public class EmotionStateLove : EmotionState
{
	public EmotionStateLove(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.LOVE, loop_type, length) { }
}
public class EmotionStateLimpid : EmotionState
{
	public EmotionStateLimpid(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.LIMPID, loop_type, length) { }
}
public class EmotionStateSerious : EmotionState
{
	public EmotionStateSerious(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.SERIOUS, loop_type, length) { }
}
public class EmotionStateGo : EmotionState
{
	public EmotionStateGo(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.GO, loop_type, length) { }
}
public class EmotionStateBless : EmotionState
{
	public EmotionStateBless(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.BLESS, loop_type, length) { }
}
/// <summary>
/// Like its siblings, this one plays "clash01" and returns to the default state when its length
/// runs out.
/// </summary>
public class EmotionStateClash : EmotionState
{
	public EmotionStateClash(E_EMOTION_LOOP_TYPE loop_type, float length) :
		base(E_EMOTION_STATE.CLASH, loop_type, length) { }
}
