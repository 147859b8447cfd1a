/*
 * Runs one popup through several modes chosen by the public state field: password description and
 * entry, an avatar reset notice and its confirmation, and account connection. OnUpdateView sets
 * the title for the current state and shows or hides the description label, the input block and
 * the connect panel. OnClickSubmit either advances the state and redraws, or closes and hands off.
 * The CreateDesc to Create and InputDesc to Input steps happen inside the widget; every other
 * state must be set by the caller. Closing from ResetConfirm also restores the avatar change
 * widget's parts and returns the UI to its basic state.
 */
using Core;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

public class AccountWidget : PopupBaseType1
{
    [Header("Description")]
    public UILabel title;
    public UILabel uiDesc;
	public UIInput uiInput;
	public UILabel uiInputDesc;

    /// <summary>
    /// Decides what OnUpdateView draws and what OnClickSubmit and OnClickClose do.
    /// </summary>
    public AccountWidgetState state;

    public Transform btnGoogle;
    public Transform btnApple;
    public Transform connectT;

    #region Widget

    protected override void Start()
    {
        base.Start();

        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnBeginExpand()
    {
        ManagerBase<WidgetManager>.Instance.ShowBackscreen(GetComponent<UIPanel>());
    }

    protected override void OnBeginShrink()
    {
        ManagerBase<WidgetManager>.Instance.HideBackscreen();
    }

    /// <summary>
    /// The input placeholder text is set each time expansion ends.
    /// </summary>
    protected override void OnEndExpand()
    {
        uiInput.defaultText = StringUtil.GetUIString("Password_Input");
    }

    protected override void OnUpdateView()
    {
		// Both login buttons are hidden at the start of every update; only the Connect case turns
		// the Google one back on, and the Apple one stays hidden in every state.
		btnGoogle.gameObject.SetActive(false);
		btnApple.gameObject.SetActive(false);

        // This local title is the WidgetTitle component, not the title label field, which this
        // method does not touch.
        var title = transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>();
        switch (state)
        {
            case AccountWidgetState.CreateDesc:
                title.SetLocalizedString("Password_Title");
				
                uiDesc.gameObject.SetActive(true);
                uiDesc.text = StringUtil.GetUIString("AvatarReset_Desc1");
                
				uiInputDesc.gameObject.SetActive(false);

				connectT.gameObject.SetActive(false);
                break;
            case AccountWidgetState.Create:
                title.SetLocalizedString("Password_Title");
                
				uiDesc.gameObject.SetActive(false);
                
				uiInputDesc.gameObject.SetActive(true);
                uiInputDesc.text = StringUtil.GetUIString("AvatarReset_Desc2");
				// Create fills the input field, while Input clears it, so submit in Input waits
				// for typed text.
				uiInput.value = "created code";

				connectT.gameObject.SetActive(false);
                break;
            case AccountWidgetState.InputDesc:
                title.SetLocalizedString("Password_Title");
				
                uiDesc.gameObject.SetActive(true);
                uiDesc.text = StringUtil.GetUIString("Password_Desc3");
                
				uiInputDesc.gameObject.SetActive(false);

				connectT.gameObject.SetActive(false);
                break;
            case AccountWidgetState.Input:
                title.SetLocalizedString("Password_Title");
				
                uiDesc.gameObject.SetActive(false);
                
				uiInputDesc.gameObject.SetActive(true);
                uiInputDesc.text = StringUtil.GetUIString("Password_Desc4");
				uiInput.value = string.Empty;

				connectT.gameObject.SetActive(false);
                break;
            case AccountWidgetState.Reset:
                title.SetLocalizedString("AvatarReset_Title");
				
                uiDesc.gameObject.SetActive(true);
                uiDesc.text = StringUtil.GetUIString("AvatarReset_Desc");
                
				uiInputDesc.gameObject.SetActive(false);

				connectT.gameObject.SetActive(false);
                break;
            case AccountWidgetState.ResetConfirm:
                title.SetLocalizedString("AvatarReset_Title");
				
                uiDesc.gameObject.SetActive(true);
                uiDesc.text = StringUtil.GetUIString("AvatarReset_Confirm");
                
				uiInputDesc.gameObject.SetActive(false);

				connectT.gameObject.SetActive(false);
                break;
            case AccountWidgetState.Connect:
                title.SetLocalizedString("LoadAccount_Title");
                
				uiDesc.gameObject.SetActive(false);
                uiInputDesc.gameObject.SetActive(false);

                connectT.gameObject.SetActive(true);

                btnGoogle.gameObject.SetActive(true);
                btnApple.gameObject.SetActive(false);

                connectT.Find("Desc").GetComponent<UILabel>().text = StringUtil.GetUIString("LoadAccount_Desc");

                // Connect hides the shared Buttons row and ConnectInput shows it again; the other
                // states leave the row as it was.
                transform.Find("Child/Buttons").gameObject.SetActive(false);
                break;
            case AccountWidgetState.ConnectInput:
                title.SetLocalizedString("LoadAccount_Title");

                uiDesc.gameObject.SetActive(false);
                uiInputDesc.gameObject.SetActive(true);
                uiInputDesc.text = StringUtil.GetUIString("LoadAccount_Confirm");

                connectT.gameObject.SetActive(false);

                transform.Find("Child/Buttons").gameObject.SetActive(true);
                break;
        }
    }

    #endregion


    /// <summary>
    /// Each description state moves to its follow-up state and redraws in place; the other states
    /// close or hand off.
    /// </summary>
    public void OnClickSubmit()
    {
        switch (state)
        {
            case AccountWidgetState.CreateDesc:
				state = AccountWidgetState.Create;
                OnUpdateView();
                break;
            case AccountWidgetState.Create:
				OnClickClose();
                break;
            case AccountWidgetState.InputDesc:
				state = AccountWidgetState.Input;
                OnUpdateView();
                break;
            case AccountWidgetState.Input:
				// An empty input keeps the popup open with no message.
				if (string.IsNullOrEmpty (uiInput.value))
					return;

                OnClickClose();
                break;
            case AccountWidgetState.Reset:
                // The popup is closed before the UI switches to UIStateChangeAvatar.
                OnClickClose();
				ManagerBase<UIManager>.Instance.ChangeState(new UIStateChangeAvatar());
                break;
            case AccountWidgetState.ResetConfirm:
                // The outfit is sent through the open avatar change widget. If that widget is not
                // found, the popup closes instead, which in this state also resets the parts and
                // returns to the basic UI state.
                var widget = ManagerBase<WidgetManager>.Instance.GetWidget<AvatarChangeWidget>("Avatar Change Widget");
                if (widget != null)
                    widget.SendOutfit();
                 else
                    OnClickClose();
                break;
            case AccountWidgetState.Connect:
                OnClickClose();
                break;
            case AccountWidgetState.ConnectInput:

                break;
        }
    }

    public void OnClickGoogle()
    {
        // Checks the existing basic external account if already logged in, and starts a login
        // otherwise; OnClickGameCenter makes exactly the same two calls.
        if (CylarixHubMain.IsLoginBasicExternalAccount())
        {
            CylarixHubMain.Instance.CheckExternalBaseAccount();
        }
        else
        {
            CylarixHubMain.Instance.LoginBasicExternalAccount();
        }
    }

    public void OnClickFacebook()
    {
        // The popup is hidden before either branch, so it is off screen while the account check or
        // login runs.
        Hide();

        if (FacebookHelper.IsLoggedIn())
        {
            CylarixHubMain.Instance.CheckExternalFacebookAccount(FacebookHelper.GetUserId().ToString());    
        }
        else
        {
            FacebookHelper.FBLogin();
        }
    }

    public void OnClickGameCenter()
    {
        if (CylarixHubMain.IsLoginBasicExternalAccount())
        {
            CylarixHubMain.Instance.CheckExternalBaseAccount();
        }
        else
        {
            CylarixHubMain.Instance.LoginBasicExternalAccount();
        }
    }

    public void OnClickClose()
    {
        // Only ResetConfirm needs extra teardown; every other state just hides.
        switch (state)
        {
            case AccountWidgetState.ResetConfirm:
                var widget = ManagerBase<WidgetManager>.Instance.GetWidget<AvatarChangeWidget>("Avatar Change Widget");
                if (widget != null)
                    widget.ResetOrgPart();

                Hide();
                ManagerBase<UIManager>.Instance.ChangeToBasicState();
                break;
            default:
                Hide();
                break;
        }
    }

    /// <summary>
    /// Back behaves like the close button in every state.
    /// </summary>
    private void OnNavigateBack()
    {
        OnClickClose();
    }

    
    public enum AccountWidgetState
    {
        CreateDesc,
        Create,
        InputDesc,
        Input,
        Reset,
        ResetConfirm,
        Connect,
        ConnectInput
    }
}
