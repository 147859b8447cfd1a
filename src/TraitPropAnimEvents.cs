using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sounds and effects a prop's clips set off: each event names its clip, the time into it,
/// and a sound or an effect prefab to play there. PrepareEvent is called as a clip starts and
/// fires that clip's events on time.
/// </summary>
public class TraitPropAnimEvents : MonoBehaviour
{
	[System.Serializable]
	public class AnimEvent
	{
		public string clipName;
		public float time;
		public string sound;
		public string fx;
	}

	public List<AnimEvent> events = new List<AnimEvent>();

	public void PrepareEvent(AnimationClip clip)
	{
		StopAllCoroutines();
		foreach (AnimEvent e in events)
		{
			if (e.clipName == clip.name)
			{
				StartCoroutine(Fire(e));
			}
		}
	}

	IEnumerator Fire(AnimEvent e)
	{
		yield return new WaitForSeconds(e.time);
		if (!string.IsNullOrEmpty(e.sound))
		{
			ManagerBase<SoundManager>.Instance.PlayPosition(-1, e.sound, 1f, false, transform.position);
		}
		if (!string.IsNullOrEmpty(e.fx))
		{
			ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, e.fx, transform);
		}
	}
}
