/*
 * Pointer arrow popup that can hide itself after timer seconds, resets its rotation when
 * expanding, and plays a two-step touch ripple after each forward run of its bounce tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(UIPanel))]
public class ArrowWidget : PopupBaseType0
{
	/// <summary>
	/// Rotation currently applied, in degrees, so RotateTo turns only by the difference.
	/// </summary>
	int degree = 0;
	public float timer = 0.0f;

	protected override void Awake()
	{
		base.Awake();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void Start()
	{
		base.Start();
		// A zero or negative timer keeps the arrow until it is hidden elsewhere.
		if (timer > 0.0f)
			StartCoroutine(HideTimer());
	}

	protected override void OnUpdateView()
	{
		transform.Find("Touch").gameObject.SetActive(false);
		transform.Find("Touch2").gameObject.SetActive(false);
	}

	public void ApplyNormalMode()
	{
		transform.Find("Child/Anim/Arrow").gameObject.SetActive(true);
		if (this.degree != 0)
		{
			this.RotateTo(0);
			this.degree = 0;
		}

		TFollowObject followObject = this.gameObject.GetComponent<TFollowObject>();
		if (followObject != null)
			followObject.isPositionFixed = true;
	}

	public void RotateTo(int degree)
	{
		// Rotates about the world origin on the z axis by the delta; going from 90 to 180 turns a
		// further 90 degrees.
		transform.RotateAround(new Vector3(0, 0, 0), new Vector3(0, 0, 1), (float)(degree - this.degree));
		this.degree = degree;
	}

	protected override void OnBeginExpand()
	{
		this.ApplyNormalMode();
	}

	/// <summary>
	/// Toggle reverses the tween each time it ends, so the arrow moves back and forth; the ripple
	/// starts only after forward runs.
	/// </summary>
	public void onArrowFinished(TweenPosition anim)
	{
		if (anim.direction == AnimationOrTween.Direction.Forward)
		{
			StartCoroutine(ShowTouchEffect());
		}
		anim.Toggle();
	}

	/// <summary>
	/// The first ring starts 0.3 seconds after the call, and the second 0.13 seconds after the
	/// first.
	/// </summary>
	private IEnumerator ShowTouchEffect()
	{
		yield return new WaitForSeconds(0.3f);
		transform.Find("Touch").gameObject.SetActive(true);
        transform.Find("Touch").GetComponent<TweenAlpha>().ResetToBeginning();
        transform.Find("Touch").GetComponent<TweenAlpha>().PlayForward();
        transform.Find("Touch").GetComponent<TweenScale>().ResetToBeginning();
        transform.Find("Touch").GetComponent<TweenScale>().PlayForward();

        yield return new WaitForSeconds(0.13f);
		transform.Find("Touch2").gameObject.SetActive(true);
        transform.Find("Touch2").GetComponent<TweenAlpha>().ResetToBeginning();
        transform.Find("Touch2").GetComponent<TweenAlpha>().PlayForward();
        transform.Find("Touch2").GetComponent<TweenScale>().ResetToBeginning();
        transform.Find("Touch2").GetComponent<TweenScale>().PlayForward();
    }

	public void onEffectEnd(GameObject effect)
	{
		if (effect != null)
			effect.SetActive(false);
	}

	private IEnumerator HideTimer()
	{
		yield return new WaitForSeconds(timer);
		Hide();
	}
}
