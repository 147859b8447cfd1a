using UnityEngine;

/// <summary>
/// The buttons over a prop being placed or moved in the town ("00_Place", "01_Rotate", ... in
/// buttonGrid; the placing mode shows and enables them). Each button acts on the running mode.
/// </summary>
public class MoveOutdoorWidget : WidgetBase
{
	public UIGrid buttonGrid;

	public void OnClickPlace()
	{
		UIStateBase state = ManagerBase<UIManager>.Instance.GetUIStateBase();
		if (state is UIStatePlaceOutdoor)
		{
			((UIStatePlaceOutdoor)state).OkPlace();
		}
		else if (state is UIStatePlaceOutdoorSelect)
		{
			((UIStatePlaceOutdoorSelect)state).OkPlace();
		}
	}

	public void OnClickRotate()
	{
		UIStatePlaceOutdoor state = ManagerBase<UIManager>.Instance.GetUIStateBase() as UIStatePlaceOutdoor;
		if (state != null)
		{
			state.UpdateDir();
		}
	}

	public void OnClickCancel()
	{
		UIStateBase state = ManagerBase<UIManager>.Instance.GetUIStateBase();
		if (state is UIStatePlaceOutdoor)
		{
			((UIStatePlaceOutdoor)state).CancelPlace();
		}
		else if (state is UIStatePlaceOutdoorSelect)
		{
			((UIStatePlaceOutdoorSelect)state).CancelPlace();
		}
	}
}
