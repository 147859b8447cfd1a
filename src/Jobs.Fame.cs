using UnityEngine;

public static partial class Jobs
{
	/// <summary>
	/// Shows gained fame at the position; it flies to the HUD's ranking button, which flashes when
	/// it arrives.
	/// </summary>
	static void SpawnFameFX(Vector2 position, float startDelayInSec, int fame)
	{
		GameObject go = ManagerBase<WidgetManager>.Instance.SpawnWidget("Magnet Fame");
		go.transform.localPosition = position;

		MagnetFame acm = go.GetComponent<MagnetFame>();
		acm.value = "+" + fame.ToNumberString();
		acm.startDelayInSec = startDelayInSec;
		acm.SetFinalizeHandler(() =>
		{
			MainHUDWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
			if (widget != null)
			{
				widget.GetTopMenu().PlayFameFX();
			}
		});
	}
}
