/*
 * On click or back navigation, runs the optional onClick callback, then returns to the basic UI
 * state unless tutorial mode is active.
 */
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class ExitModeButton : WidgetBase
{
    public Core.Action onClick;

    public void OnClickButton()
    {
        if(onClick != null)
        {
            onClick();
        }

        if(UIManager.Instance.IsTutorialMode())
        {
            return;
        }

        UIManager.Instance.ChangeToBasicState();
    }

    void OnNavigateBack()
    {
        OnClickButton();
    }
}
