using UnityEngine;

/// <summary>
/// Gained crystals: the amount ("+N") flies to the HUD's Crystal counter.
/// </summary>
public class MagnetCrystal : MagnetBase
{
	public string value;

	protected override Transform GetTarget(MainHUDWidget hud)
	{
		return hud.GetMoney().GetCrystalTarget();
	}

	protected override void ShowLabel()
	{
		SetLabel(value);
	}
}
