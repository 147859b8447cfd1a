/*
 * Keeps a legacy Animation's playback position across disable and enable. While the default clip's
 * state is enabled, Update records its normalized time, and OnEnable writes that time back and
 * re-enables the state. Tracking starts only when playAutomatically is set.
 */
using UnityEngine;

public class OutdoorAnimationKeeper : MonoBehaviour 
{
	private Animation anim;
	private AnimationState currentAnimState;
	private float currentAnimPlayTime;

	public bool playAutomatically;

	void Start ()
	{
		anim = GetComponent<Animation>();

		if (playAutomatically) {
			currentAnimState = anim [anim.clip.name];
		}
		
		anim.playAutomatically = false;
		anim.Play ();
	}

	void OnEnable()
	{
		RestoreAnimationPlayback ();
	}

	void SaveAnimationPlayback()
	{
		if (currentAnimState.enabled) {
			currentAnimPlayTime = currentAnimState.normalizedTime;
		}else{
			currentAnimState = null;
		}
	}

	void RestoreAnimationPlayback()
	{
		if (anim == null) {
			return;
		}

		if (currentAnimState == null) {
			return;
		}

		currentAnimState.normalizedTime = currentAnimPlayTime;
		currentAnimState.enabled = true;
	}

	void Update () 
	{
		if (anim != null && currentAnimState != null) {
			SaveAnimationPlayback ();
		}
	}
}
