using UnityEngine;

/// <summary>
/// Reels in the fish on the line of the pond fishing mode. Holding a press on the widget reels:
/// the fish comes closer and the line's tension rises; letting go lets the tension fall. The fish
/// is landed when it reaches the player; it gets away when the line snaps or time runs out.
/// </summary>
public class PondFishingReelWidget : WidgetBase
{
	private const float ReelSpeed = 0.25f;
	private const float TensionRise = 0.6f;
	private const float TensionFall = 0.8f;
	private const float TimeLimitSeconds = 20f;

	private bool reeling;
	private float distance;
	private float tension;
	private float elapsed;

	protected override void OnShow()
	{
		base.OnShow();
		reeling = false;
		distance = 1f;
		tension = 0f;
		elapsed = 0f;
		UpdateGauges();
	}

	void OnPress(bool pressed)
	{
		reeling = pressed;
	}

	protected override void Update()
	{
		base.Update();
		UIStatePondFishing state = ManagerBase<UIManager>.Instance.GetUIStateBase() as UIStatePondFishing;
		if (state == null || !gameObject.activeSelf)
		{
			return;
		}

		float dt = Time.deltaTime;
		elapsed += dt;
		if (reeling)
		{
			distance = Mathf.Max(0f, distance - ReelSpeed * dt);
			tension = Mathf.Min(1f, tension + TensionRise * dt);
		}
		else
		{
			tension = Mathf.Max(0f, tension - TensionFall * dt);
		}
		UpdateGauges();

		if (distance <= 0f)
		{
			state.Catch();
		}
		else if (tension >= 1f || elapsed >= TimeLimitSeconds)
		{
			state.Miss();
		}
	}

	private void UpdateGauges()
	{
		transform.Find("Child/Distance").GetComponent<UISlider>().value = distance;
		transform.Find("Child/Tension").GetComponent<UISlider>().value = tension;
	}
}
