using QuavaRix.Blueprint;

/// <summary>
/// The house's moving mode for the floor pieces (carpets) that lie under the other furniture: only
/// they are picked here, even where another piece stands on them.
/// </summary>
public class UIStatePlaceIndoorSelectEtc : UIStatePlaceIndoorSelect
{
	public UIStatePlaceIndoorSelectEtc(bool buttonMode = false)
		: base(UIState.PlaceIndoorSelectEtc, null, buttonMode, true)
	{
	}

	protected override bool IsPickable(FurnitureController ctrl)
	{
		return ctrl.GetData().FurnitureRef.Placement == DecoPlaceType.GROUND;
	}
}
