/*
 * Moves a ticket reward icon to the HUD sub-menu entry that matches its ticket type, then destroys
 * itself. SetItemTexture supplies the texture and the type; the type selects both the flight
 * target and the sub-menu effect. Play sets the "+amount" label and can first wait hidden. It then
 * attaches a sub-menu effect to the target, grows Icon and IconBG along scaleCurve, and moves them
 * along a Bezier path while spinning both. DoFinalize plays the arrival sound, releases the effect
 * ID, calls the finalize handler and detaches the sub-menu effect before the delayed destroy.
 */
using UnityEngine;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

public class MagnetTicket : MonoBehaviour
{
	Vector3 startPosition;
	Vector3 cp1;

	public LeanTweenType accelCurveType = LeanTweenType.easeInCubic;
	public float speed = 0.5f;
	public float rotationSpeed = 20f;
	public Vector3 controlPointOffset1;
	public int value = 0;
	public long fxID;
	public AnimationCurve scaleCurve;
	public float scaleSpeed = 2f;
	public float startDelayInSec = 0f;
	public float finalizeTimeOffset = 0.35f;

	private Transform iconTransform;
	private Core.Action finalizeHandler;
	private Blueprint.TicketType ticketType;

	private void Start()
	{
		iconTransform = transform.Find("Icon");
		// The label is shown only for amounts above 1. Sprite stays hidden until SetItemTexture
		// enables it.
		transform.Find("Label").gameObject.SetActive(value > 1);
		transform.Find("Sprite").gameObject.SetActive(false);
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
	/// This must run before Play reaches the HUD lookup, because the stored type chooses the target
	/// and the sub-menu effect. IconBG is shown only for CraftDesign_A, CraftDesign_E and
	/// CraftDesign_F.
	/// </summary>
	public void SetItemTexture(Texture texture, Blueprint.TicketType type)
	{
		transform.Find("Icon").GetComponent<UITexture>().mainTexture = texture;
		transform.Find("IconBG").gameObject.SetActive(type == Blueprint.TicketType.CraftDesign_A || type == Blueprint.TicketType.CraftDesign_E || type == Blueprint.TicketType.CraftDesign_F);
		transform.Find("Sprite").gameObject.SetActive(true);
		ticketType = type;
	}

	private System.Collections.IEnumerator Play()
	{
		// The text is set before the delay, so it is already correct when the label is shown
		// again.
		transform.Find("Label").GetComponent<UILabel>().text = "+" + value.ToNumberString();
		if (startDelayInSec > 0f)
		{
			transform.Find("Icon").gameObject.SetActive(false);
			transform.Find("Label").gameObject.SetActive(false);

			yield return new WaitForSeconds(startDelayInSec);
		}

		MainHUDWidget hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
		if (hud != null)
		{
			startPosition = transform.position;
			// RandomBox goes to the random box target, Rose to the rose target, and every other
			// type to storage. DoFinalize detaches using the same test, so attach and detach
			// always use the same target.
			if (ticketType == Blueprint.TicketType.RandomBox)
			{
				hud.GetSubMenu().AttachSubMenuFX(hud.GetSubMenu().GetRandomBoxTarget());
			}
			else if (ticketType == Blueprint.TicketType.Rose)
			{
				hud.GetSubMenu().AttachSubMenuFX(hud.GetSubMenu().GetRoseTarget());
			}
			else
			{
				hud.GetSubMenu().AttachSubMenuFX(hud.GetSubMenu().GetStorageTarget());
			}
			cp1 = startPosition + controlPointOffset1;
		}
		else
		{
			yield return StartCoroutine(DoFinalize(0));
			yield break;
		}

		iconTransform.gameObject.SetActive(true);
		UISpriteAnimation spriteAnim = null;
		spriteAnim = transform.Find("Sprite").GetComponent<UISpriteAnimation>();
		spriteAnim.gameObject.SetActive(true);
		spriteAnim.Play();

		// Visibility is set again here because the delay branch may have hidden the label.
		transform.Find("Label").gameObject.SetActive(value > 1);

		float t = 0f;
		while (true)
		{
			t = Mathf.Clamp01(t + Time.deltaTime * scaleSpeed);
			float scale = scaleCurve.Evaluate(t);
			iconTransform.localScale = new Vector3(scale, scale, scale);
			// IconBG is looked up by name every frame and kept at the same scale as the icon, and
			// below, at the same rotation.
			transform.Find("IconBG").localScale = new Vector3(scale, scale, scale);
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

			var targetPos = Vector3.zero;
			// The target position is read every frame, so the ticket follows its sub-menu target
			// if that target moves during the flight.
			if (ticketType == Blueprint.TicketType.RandomBox)
			{
				targetPos = MathFunctions.GetPointOnBezierCurve(startPosition, cp1, hud.GetSubMenu().GetRandomBoxTarget().position, posTweenedTime);
			}
			else if (ticketType == Blueprint.TicketType.Rose)
			{
				targetPos = MathFunctions.GetPointOnBezierCurve(startPosition, cp1, hud.GetSubMenu().GetRoseTarget().position, posTweenedTime);
			}
			else
			{
				targetPos = MathFunctions.GetPointOnBezierCurve(startPosition, cp1, hud.GetSubMenu().GetStorageTarget().position, posTweenedTime);
			}
			transform.position = targetPos;
			iconTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, scaleTweenedTime * rotationSpeed));
			transform.Find("IconBG").localRotation = Quaternion.Euler(new Vector3(0, 0, scaleTweenedTime * rotationSpeed));

			// The ticket stops short at 1 minus the offset, and the offset's absolute value
			// becomes the destroy delay. The default 0.35 stops it at t = 0.65 and waits 0.35 s.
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

		// The HUD is looked up again here. If it is gone at this point, the detach is skipped.
		MainHUDWidget hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
		if (hud != null)
		{
			if (ticketType == Blueprint.TicketType.RandomBox)
			{
				hud.GetSubMenu().DetachSubMenuFX(hud.GetSubMenu().GetRandomBoxTarget());
			}
			else if (ticketType == Blueprint.TicketType.Rose)
			{
				hud.GetSubMenu().DetachSubMenuFX(hud.GetSubMenu().GetRoseTarget());
			}
			else
			{
				hud.GetSubMenu().DetachSubMenuFX(hud.GetSubMenu().GetStorageTarget());
			}
		}

		yield return new WaitForSeconds(destroyDelay);
		Destroy(gameObject);
	}
}
