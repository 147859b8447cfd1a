/*
 * Sets its label to the localized exit-all-remove text when the widget starts.
 */
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class ExitAllRemoveButton : WidgetBase
{
    public Core.Action onClick;

    protected override void Start()
    {
        transform.Find("Label").GetComponent<UILabel>().text = StringUtil.GetUIString("BTN_ExitAllRemove");
    }

    public void OnClickButton()
    {
    }
}
