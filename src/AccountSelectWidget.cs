/*
 * Shows a popup where the player picks either the account on this device or an external account.
 * The picker is a select view, and choosing the external account leads to a confirm view that asks
 * for a typed code. SetAccountData must run before the select view is drawn, because
 * UpdateSelectView reads externalAccountInfo's nickname, level and last access time. Choosing the
 * device account, or going back from the select view, runs onSelectCurrent, calls
 * FacebookHelper.FBLogout when isBaseExternal is false, and shrinks the popup. OnClickOK runs
 * onSelectExternal only when the trimmed input matches the localized string it compares against.
 */
using Core;
using UnityEngine;

public class AccountSelectWidget : PopupBaseType1
{
    public UIGrid selectGrid;
    public Transform selectedView;
    public UIInput inputCode;

    /// <summary>
    /// Account shown on the External row and in the confirm view; it is only read, never changed
    /// here.
    /// </summary>
    AccountInfo externalAccountInfo;
    /// <summary>
    /// When false, leaving with the device account also logs out through FacebookHelper.
    /// </summary>
    bool isBaseExternal;
    public Action onSelectCurrent;
    public Action onSelectExternal;

    /// <summary>
    /// Records which child view is shown, so OnNavigateBack can tell whether back means returning
    /// to Select or leaving the popup.
    /// </summary>
    private ViewTypes currentViewType;

    #region Widget

    protected override void Start()
    {
        base.Start();

        WidgetTitle widgetTitle = transform.Find("Child/Title/WidgetTitle").GetComponent<WidgetTitle>();
        widgetTitle.SetLocalizedString("Account_Title");

        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
	{
		transform.Find("Child/Select").gameObject.SetActive(true);
        transform.Find("Child/Confirm").gameObject.SetActive(false);

        UpdateSelectView();
    }

    protected override void OnBeginExpand()
    {
		ManagerBase<WidgetManager>.Instance.ShowBackscreen(GetComponent<UIPanel>());
    }

    protected override void OnBeginShrink()
    {
        ManagerBase<WidgetManager>.Instance.HideBackscreen();
    }

    #endregion

    /// <summary>
    /// Only stores the values and refreshes nothing; the labels pick them up on the next
    /// UpdateSelectView.
    /// </summary>
    public void SetAccountData(AccountInfo externalAvatarInfo, bool isBaseExternal, Action onSelectCurrent, Action onSelectExternal)
    {
        this.externalAccountInfo = externalAvatarInfo;
        this.isBaseExternal = isBaseExternal;
        this.onSelectCurrent = onSelectCurrent;
        this.onSelectExternal = onSelectExternal;
    }

    /// <summary>
    /// Dispatches on the clicked object's name: "Device" takes the current account and closes,
    /// "External" only moves to the confirm view, and any other name does nothing.
    /// </summary>
    public void OnClickAccount(GameObject obj)
    {
        if (obj.name == "Device")
        {
            if (onSelectCurrent != null)
                onSelectCurrent();

            if (!isBaseExternal)
                FacebookHelper.FBLogout();

            Shrink();
        }

        if (obj.name == "External")
            UpdateConfirmView();
    }

    private void UpdateSelectView()
    {
        currentViewType = ViewTypes.Select;

        transform.Find("Child/Select").gameObject.SetActive(true);
        transform.Find("Child/Confirm").gameObject.SetActive(false);

        // The shared Buttons row is hidden here and shown again by UpdateConfirmView, so it only
        // appears during the confirm step.
        viewTransform.Find("Buttons").gameObject.SetActive(false);

        var deviceAccountGrid = selectGrid.transform.Find("Device");

        deviceAccountGrid.Find("Info/Nickname").GetComponent<UILabel>().text = GameManager.Account.Nickname;
        deviceAccountGrid.Find("Info/Star/Label").GetComponent<UILabel>().text = GameManager.Account.Level.ToString();

        var accountGrid = selectGrid.transform.Find("External");

        accountGrid.Find("Info/Nickname").GetComponent<UILabel>().text = externalAccountInfo.Nickname;
        accountGrid.Find("Info/Star/Label").GetComponent<UILabel>().text = externalAccountInfo.Level.ToString();

        // LastAccessTime is divided by 1000 before ToDateTimeFromEpoch, so it is treated as
        // milliseconds, e.g. 1500000 becomes 1500 seconds; zero or negative shows a dash instead
        // of an elapsed-time string.
        var lastLoginTimeText = externalAccountInfo.LastAccessTime <= 0 ? "-" : StringUtil.GetPastTimeSpanString(System.DateTime.UtcNow, (externalAccountInfo.LastAccessTime / 1000).ToDateTimeFromEpoch());

        accountGrid.Find("Info/LoginTime").GetComponent<UILabel>().text = lastLoginTimeText;
    }

    private void UpdateConfirmView()
    {
        currentViewType = ViewTypes.Confirm;

        transform.Find("Child/Select").gameObject.SetActive(false);
        transform.Find("Child/Confirm").gameObject.SetActive(true);

        selectedView.Find("Info/Nickname").GetComponent<UILabel>().text = externalAccountInfo.Nickname;
        selectedView.Find("Info/Star/Label").GetComponent<UILabel>().text = externalAccountInfo.Level.ToString();

        viewTransform.Find("Buttons").gameObject.SetActive(true);
    }

    public void OnSubmit()
    {
        // Copies the typed value into the Value child label so it stays visible after submit.
        inputCode.transform.Find("Value").GetComponent<UILabel>().text = inputCode.value;
    }

    public void OnClickOK()
    {
        // Surrounding whitespace is trimmed before an exact string comparison; on a mismatch an
        // alert shows and the popup stays in the confirm view.
        var inputCodeAns = inputCode.value.Trim();
        var ans = StringUtil.GetAppUIString("AccountConfirm_Password");

        if (inputCodeAns != ans)
        {
            ManagerBase<WidgetManager>.Instance.AlertWithString(Vector3.zero, AlertMessageType.Prohibition, StringUtil.GetAppUIString("AccountConfirm_Alert_IncorrectPassword"));
            return;
        }

        if (onSelectExternal != null)
            onSelectExternal();

        Shrink();
    }

    /// <summary>
    /// Cancel and Close both return to the select view rather than closing the popup.
    /// </summary>
    public void OnClickCancel()
    {
        UpdateSelectView();
    }

    public void OnClickClose()
    {
        UpdateSelectView();
    }

    private void OnNavigateBack()
    {
        // Back from confirm returns to select; back from select behaves like choosing the device
        // account.
        if (currentViewType == ViewTypes.Confirm)
        {
            UpdateSelectView();
        }
        else
        {
            if (onSelectCurrent != null)
                onSelectCurrent();

            if (!isBaseExternal)
                FacebookHelper.FBLogout();

            Shrink();
        }
    }

    enum ViewTypes
    {
        Select, Confirm
    }
}
