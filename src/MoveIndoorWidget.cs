using UnityEngine;

/// <summary>
/// The buttons over a piece of furniture being placed or moved in the house ("00_Place",
/// "01_Rotate", "02_Up", "03_Down", ... in buttonGrid; the placing mode shows and enables them).
/// Each button acts on the running mode.
/// </summary>
public class MoveIndoorWidget : WidgetBase
{
	public UIGrid buttonGrid;

	public void OnClickPlace()
	{
		UIStateBase state = ManagerBase<UIManager>.Instance.GetUIStateBase();
		if (state is UIStatePlaceIndoor)
		{
			((UIStatePlaceIndoor)state).OkPlace();
		}
		else if (state is UIStatePlaceIndoorSelect)
		{
			((UIStatePlaceIndoorSelect)state).OkPlace();
		}
	}

	public void OnClickRotate()
	{
		UIStateBase state = ManagerBase<UIManager>.Instance.GetUIStateBase();
		if (state is UIStatePlaceIndoor)
		{
			((UIStatePlaceIndoor)state).UpdateDir();
		}
		else if (state is UIStatePlaceIndoorSelect)
		{
			((UIStatePlaceIndoorSelect)state).UpdateDir();
		}
	}

	public void OnClickUp()
	{
		UIStatePlaceIndoor state = ManagerBase<UIManager>.Instance.GetUIStateBase() as UIStatePlaceIndoor;
		if (state != null)
		{
			state.MoveUp();
		}
	}

	public void OnClickDown()
	{
		UIStatePlaceIndoor state = ManagerBase<UIManager>.Instance.GetUIStateBase() as UIStatePlaceIndoor;
		if (state != null)
		{
			state.MoveDown();
		}
	}

	public void OnClickCancel()
	{
		UIStateBase state = ManagerBase<UIManager>.Instance.GetUIStateBase();
		if (state is UIStatePlaceIndoor)
		{
			((UIStatePlaceIndoor)state).CancelPlace();
		}
		else if (state is UIStatePlaceIndoorSelect)
		{
			((UIStatePlaceIndoorSelect)state).CancelPlace();
		}
	}
}
