/*
 * On click, switches the UI to the indoor placement-ready state, except in tutorial mode.
 */
using UnityEngine;

public class FurniturePlaceButton : WidgetBase
{
	public void OnClickButton()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode()) return;

		ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceIndoorReady());
	}
}
