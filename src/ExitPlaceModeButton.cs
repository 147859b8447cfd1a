/*
 * On click or back navigation, asks the current UI state to exit its mode, but only when that
 * state is a placement state.
 */
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class ExitPlaceModeButton : WidgetBase
{
    public void OnClickButton()
    {
        UIStatePlaceBase state = UIManager.Instance.GetUIStateBase() as UIStatePlaceBase;
        if (state != null)
        {
            state.ExitMode();
        }
    }

    void OnNavigateBack()
    {
        OnClickButton();
    }
}
