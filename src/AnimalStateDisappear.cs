/*
 * Fades the animal's whole object out over about one second (FadeSpeed 1 per second), then hides
 * it and switches its alpha handling off again.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The animal fades away and is hidden.
/// </summary>
public class AnimalStateDisappear : AnimalState
{
	const float FadeSpeed = 1f;

	public override E_ANIMAL_STATE ID
	{
		get { return E_ANIMAL_STATE.DISAPPEAR; }
	}

	public override IEnumerator Run(AnimalObject animal)
	{
		GOHelper.EnableAlpha(animal.gameObject, 0);
		float t = 0f;
		while (t < 1f)
		{
			// Clamping makes the last frame land exactly on zero alpha and ends the loop.
			t = Mathf.Clamp01(t + Time.deltaTime * FadeSpeed);
			GOHelper.SetAlpha(animal.gameObject, 1f - t);
			yield return null;
		}
		animal.gameObject.SetActive(false);
		GOHelper.DisableAlpha(animal.gameObject);
	}
}
