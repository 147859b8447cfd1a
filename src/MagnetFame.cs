using UnityEngine;

/// <summary>
/// Gained fame: the amount ("+N") flies to the HUD's ranking button.
/// </summary>
public class MagnetFame : MagnetBase
{
	public string value;

	protected override Transform GetTarget(MainHUDWidget hud)
	{
		return hud.GetTopMenu().GetRankingTarget();
	}

	protected override void ShowLabel()
	{
		SetLabel(value);
	}
}
