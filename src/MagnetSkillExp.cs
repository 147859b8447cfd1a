/*
 * Moves a skill-experience icon from where it spawns to the avatar picture in the main HUD
 * profile, then destroys itself. Start caches the Icon child and starts Play. Play can first wait
 * hidden, then grows the icon along scaleCurve, then moves it along a Bezier path while spinning
 * it. DoFinalize plays the arrival sound, releases the effect ID and calls the handler set by
 * SetFinalizeHandler before the delayed destroy.
 */
using UnityEngine;

public class MagnetSkillExp : MonoBehaviour
{
	Vector3 startPosition;
	Vector3 targetPositon;
	Vector3 cp1;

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
		if (fxID != 0)
		{
			ManagerBase<AssetChangesetManager>.Instance.UnassignFX(fxID);
			fxID = 0;
		}
	}

	/// <summary>
	/// Play never changes this texture, so it can be set any time before or during the flight.
	/// </summary>
	public void SetItemTexture(Texture texture)
	{
		transform.Find("Icon").GetComponent<UITexture>().mainTexture = texture;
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

		// The avatar position is read once. If there is no HUD, the object finalizes with no delay
		// and is destroyed.
		var hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
		if (hud != null)
		{
			targetPositon = hud.profile.Find("AvatarPic").position;
			startPosition = transform.position;
			cp1 = startPosition + controlPointOffset1;
		}
		else
		{
			yield return StartCoroutine(DoFinalize(0));
			yield break;
		}

		iconTransform.gameObject.SetActive(true);
		transform.Find("Label").gameObject.SetActive(true);
		var spriteAnim = transform.Find("Sprite").GetComponent<UISpriteAnimation>();
		spriteAnim.gameObject.SetActive(true);
		spriteAnim.Play();

		float t = 0f;
		while (true)
		{
			t = Mathf.Clamp01(t + Time.deltaTime * scaleSpeed);
			float scale = scaleCurve.Evaluate(t);
			iconTransform.localScale = new Vector3(scale, scale, scale);
			yield return null;
			// The test comes after the yield, so the frame with the scale at t = 1 is applied and
			// shown before the flight begins.
			if (t == 1f)
				break;
		}

		t = 0f;
		while (true)
		{
			t = Mathf.Clamp01(t + Time.deltaTime * speed);

			float posTweenedTime = MathFunctions.TweenCurve(accelCurveType, 0f, 1f, t);
			float scaleTweenedTime = MathFunctions.TweenCurve(LeanTweenType.easeInCubic, 0f, 1f, t);

			var targetPos = MathFunctions.GetPointOnBezierCurve(startPosition, cp1, targetPositon, posTweenedTime);
			transform.position = targetPos;
			iconTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, scaleTweenedTime * rotationSpeed));

			// The loop stops when t reaches 1 minus the offset, so the rest of the path is never
			// flown. The offset's absolute value then serves as the destroy delay in seconds.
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

	/// <summary>
	/// Clearing fxID here keeps OnDestroy from unassigning the same effect again. The handler runs
	/// before the delay, while the object still exists.
	/// </summary>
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
