/*
 * Provides a toggle button that switches indoor placement between the furniture selection state
 * and the etc selection state, with the icon changing to match. Clicks are ignored in tutorial
 * mode. Otherwise the flag flips, the icon updates, and the UI manager enters a new selection
 * state that keeps the current state's button mode.
 */
using UnityEngine;

public class FurnitureModeButton : WidgetBase
{
	public UISprite icon;
	private bool etcMode = false;
	private const string etcIcon = "RenovateFuniture";
	private const string furnitureIcon = "RenovateWallPaper";

	protected override void Start()
	{
		this.ChangeViewMode();
	}

	public void SetEtcMode(bool etcMode)
	{
		this.etcMode = etcMode;
		this.ChangeViewMode();
	}

  private void ChangeViewMode()
  {
    this.icon.spriteName = this.etcMode ? etcIcon : furnitureIcon;
	}

	public void OnClickButton()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode()) return;

		this.etcMode = !this.etcMode;
		this.ChangeViewMode();

		bool buttonMode = false;

		// The button mode stays false when the current UI state is not a placement state.
		UIStatePlaceBase state = ManagerBase<UIManager>.Instance.GetUIStateBase() as UIStatePlaceBase;
		if (state != null)
		{
			buttonMode = state.GetButtonMode();
		}

		if (this.etcMode)
		{
      UIStatePlaceIndoorSelect selectState = state as UIStatePlaceIndoorSelect;
      // The furniture selection state's placed prop is reset before the state is replaced.
      if (selectState != null)
      {
        selectState.ResetPlaceProp();
      }
      ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceIndoorSelectEtc(buttonMode));
    }
		else
		{
			ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceIndoorSelect(null, buttonMode, true));
		}
	}

	void OnNavigateBack()
	{
		this.Hide();
	}
}
