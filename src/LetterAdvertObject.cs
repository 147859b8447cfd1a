using System.Collections;
using UnityEngine;

/// <summary>
/// The advert letter box's object: once its advert is taken it fades out and removes its
/// controller.
/// </summary>
public class LetterAdvertObject : FieldObject
{
	const float FadeSpeed = 1.5f;

	public void DisappearAndDestroy()
	{
		StartCoroutine(Disappear());
	}

	IEnumerator Disappear()
	{
		GOHelper.EnableAlpha(gameObject, 0);
		float t = 0f;
		while (t < 1f)
		{
			t = Mathf.Clamp01(t + Time.deltaTime * FadeSpeed);
			GOHelper.SetAlpha(gameObject, 1f - t);
			yield return null;
		}
		ManagerBase<LetterManager>.Instance.DestroyController(GetComponent<Identity>().instanceID);
	}
}
