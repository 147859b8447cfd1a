/*
 * Moves a spawned reward icon to a target and then destroys it. The target is either the assigned
 * targetObj or, when that is unset, the heart target of the main HUD's money panel. Start caches
 * the Icon child and starts Play. Play can first wait hidden, then grows the icon along
 * scaleCurve, then moves it along a Bezier path while spinning it. DoFinalize plays the arrival
 * sound, releases the effect ID, calls the handler set by SetFinalizeHandler, and destroys the
 * object after a delay.
 */
using UnityEngine;

public class MagnetRaftPoint : MonoBehaviour
{
	Vector3 startPosition;
	Vector3 targetPosition;
	Vector3 cp1;

	public Transform targetObj;
	public LeanTweenType accelCurveType = LeanTweenType.easeInCubic;
	public float speed = 0.5f;
	public float rotationSpeed = 20f;
	public Vector3 controlPointOffset1;
	public string value = string.Empty;
	public long fxID;
	public AnimationCurve scaleCurve;
	public float scaleSpeed = 2f;
	public float startDelayInSec = 0f;
	public float finalizeTimeOffset = 0.35f;

	private Transform iconTransform;
	private Core.Action finalizeHandler;

	private void Start()
	{
		iconTransform = transform.Find("Icon");
		StartCoroutine(Play());
	}

	void OnDestroy()
	{
		// Zero means DoFinalize already released the ID and cleared it, so the same effect is not
		// unassigned twice.
		if (fxID != 0)
		{
			ManagerBase<AssetChangesetManager>.Instance.UnassignFX(fxID);
			fxID = 0;
		}
	}

	private System.Collections.IEnumerator Play()
	{
		if (startDelayInSec > 0f)
		{
			transform.Find("Icon").gameObject.SetActive(false);
			transform.Find("Label").gameObject.SetActive(false);
			transform.Find("Sprite").gameObject.SetActive(false);
			yield return new WaitForSeconds(startDelayInSec);
		}

		// Both endpoints are read once here, so a target that moves later is not followed. If
		// there is no HUD, the flight is skipped and the object is finalized and destroyed at
		// once.
		if (targetObj == null)
		{
			var hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
			if (hud != null)
			{
				startPosition = transform.position;
				targetPosition = hud.GetMoney().GetHeartTarget().position;
				cp1 = startPosition + controlPointOffset1;
			}
			else
			{
				yield return StartCoroutine(DoFinalize(0));
				yield break;
			}
		}
		else
		{
			startPosition = transform.position;
			targetPosition = targetObj.position;
			cp1 = startPosition + controlPointOffset1;
		}

		iconTransform.gameObject.SetActive(true);
		transform.Find("Label").gameObject.SetActive(true);
		var spriteAnim = transform.Find("Sprite").GetComponent<UISpriteAnimation>();
		spriteAnim.gameObject.SetActive(true);
		spriteAnim.Play();

		float t = 0f;
		while (true)
		{
			// The clamp makes t land exactly on 1, which the equality test below depends on. The
			// loop ends only if scaleSpeed is positive.
			t = Mathf.Clamp01(t + Time.deltaTime * scaleSpeed);
			float scale = scaleCurve.Evaluate(t);
			iconTransform.localScale = new Vector3(scale, scale, scale);
			yield return null;
			if (t == 1f)
				break;
		}

		t = 0f;
		while (true)
		{
			t = Mathf.Clamp01(t + Time.deltaTime * speed);

			float posTweenedTime = MathFunctions.TweenCurve(accelCurveType, 0f, 1f, t);
			float scaleTweenedTime = MathFunctions.TweenCurve(LeanTweenType.easeInCubic, 0f, 1f, t);

			var targetPos = MathFunctions.GetPointOnBezierCurve(startPosition, cp1, targetPosition, posTweenedTime);
			transform.position = targetPos;
			// The angle is the eased t times rotationSpeed and is not scaled by elapsed time, so
			// rotationSpeed is an angle in degrees, not a per-second rate.
			iconTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, scaleTweenedTime * rotationSpeed));

			// With the default offset of 0.35, the flight stops once t reaches 0.65, which takes
			// about 1.3 s at speed 0.5. The same 0.35 then becomes the number of seconds
			// DoFinalize waits before destroying.
			if (t >= 1f - Mathf.Abs(finalizeTimeOffset))
				break;

			yield return null;
		}
		yield return StartCoroutine(DoFinalize(Mathf.Abs(finalizeTimeOffset)));
	}

	public void SetFinalizeHandler(Core.Action handler)
	{
		finalizeHandler = handler;
	}

	private System.Collections.IEnumerator DoFinalize(float destroyDelay)
	{
		ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Asset-Arrive", 0.2f, false);
		if (fxID != 0)
		{
			ManagerBase<AssetChangesetManager>.Instance.UnassignFX(fxID);
			fxID = 0;
		}
		if (finalizeHandler != null)
			finalizeHandler();

		yield return new WaitForSeconds(destroyDelay);
		Destroy(gameObject);
	}
}
