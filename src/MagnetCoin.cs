using UnityEngine;

/// <summary>
/// Gained coins: the amount ("+N") flies to the HUD's Coin counter.
/// </summary>
public class MagnetCoin : MagnetBase
{
	public string value;

	protected override Transform GetTarget(MainHUDWidget hud)
	{
		return hud.GetMoney().GetCoinTarget();
	}

	protected override void ShowLabel()
	{
		SetLabel(value);
	}
}
