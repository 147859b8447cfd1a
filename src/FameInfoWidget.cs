/*
 * Fame information popup. Start sets Child as the view root, and view updates and shrinking do
 * nothing. Closing hides it and returns to the basic UI state unless the Ranking or SocialInfo
 * widget is active.
 */
using QuavaRix;

public class FameInfoWidget : PopupBaseType1
{

	protected override void Start ()
	{
		base.Start();

		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView ()
	{
	}

	protected override void OnBeginShrink ()
	{
	}

    #region button

    public void OnClickClose()
    {
        if (!IsExpanded())
        {
            return;
        }

        if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Ranking Widget") == true ||
            ManagerBase<WidgetManager>.Instance.IsWidgetActive("SocialInfo Widget") == true)
        {
            Hide();
        }
        else
        {
            Hide();

            ManagerBase<UIManager>.Instance.ChangeToBasicState();
        }
    }
    #endregion
    private void OnNavigateBack()
    {
        OnClickClose();
    }
}
