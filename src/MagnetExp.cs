using UnityEngine;

/// <summary>
/// Gained experience: the amount ("+N") flies to the HUD's Exp counter.
/// </summary>
public class MagnetExp : MagnetBase
{
	public string value;

	protected override Transform GetTarget(MainHUDWidget hud)
	{
		return hud.GetStats().GetExpTarget();
	}

	protected override void ShowLabel()
	{
		SetLabel(value);
	}
}
