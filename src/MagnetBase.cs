using System.Collections;
using Core;
using UnityEngine;

/// <summary>
/// The common flight of the "Magnet" effects: after startDelayInSec the effect shows its label,
/// then flies along a curve to its target on the HUD. On arrival it plays the arrive sound, gives
/// its FX id back, calls the finalize handler and destroys itself.
/// </summary>
public abstract class MagnetBase : MonoBehaviour
{
	public LeanTweenType accelCurveType = LeanTweenType.easeInQuad;
	public float speed = 1.25f;
	public Vector3 controlPointOffset1 = new Vector3(0f, 200f, 0f);
	public long fxID;
	public float startDelayInSec;

	Action finalizeHandler;

	public void SetFinalizeHandler(Action handler)
	{
		finalizeHandler = handler;
	}

	/// <summary>
	/// Where the effect flies on the HUD; null ends it where it is.
	/// </summary>
	protected abstract Transform GetTarget(MainHUDWidget hud);

	/// <summary>
	/// Writes the effect's label before it shows.
	/// </summary>
	protected abstract void ShowLabel();

	IEnumerator Start()
	{
		gameObject.SetActive(true);
		if (startDelayInSec > 0f)
		{
			SetVisible(false);
			yield return new WaitForSeconds(startDelayInSec);
		}
		ShowLabel();
		SetVisible(true);

		MainHUDWidget hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
		Transform target = hud != null ? GetTarget(hud) : null;
		if (target != null)
		{
			Vector3 start = transform.position;
			Vector3 control = start + controlPointOffset1;
			for (float t = 0f; t < 1f; )
			{
				t = Mathf.Clamp01(t + Time.deltaTime * speed);
				transform.position = MathFunctions.GetPointOnBezierCurve(start, control, target.position, MathFunctions.TweenCurve(accelCurveType, 0f, 1f, t));
				yield return null;
			}
		}

		ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Asset-Arrive", 0.2f, false);
		ReleaseFX();
		if (finalizeHandler != null)
		{
			finalizeHandler();
		}
		Destroy(gameObject);
	}

	void SetVisible(bool visible)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(visible);
		}
	}

	void ReleaseFX()
	{
		if (fxID != 0)
		{
			ManagerBase<AssetChangesetManager>.Instance.UnassignFX(fxID);
			fxID = 0;
		}
	}

	void OnDestroy()
	{
		// An effect destroyed before it arrived still gives its FX id back.
		ReleaseFX();
	}

	protected void SetLabel(string text)
	{
		Transform label = transform.Find("Label");
		if (label != null)
		{
			label.GetComponent<UILabel>().text = text;
		}
	}

	protected void SetIcon(Texture texture)
	{
		Transform icon = transform.Find("Icon");
		if (icon != null)
		{
			icon.GetComponent<UITexture>().mainTexture = texture;
		}
	}
}
