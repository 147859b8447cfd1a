/*
 * Drives the settings popup, with its tabbed views for sound, display, locale, notifications,
 * support and linked accounts. OnUpdateView fills each control from local data, GameConfig and the
 * avatar's saved preferences. The toggle callbacks then either write local settings at once or
 * record pending server preference edits in changedPreferences. OnClickClose sends only the
 * entries that differ from savedPreferences, along with any day/night change. Notification slots
 * are named with numeric IDs so that the master push toggle can find them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using MessageBoxType = NotifyDialog.MessageBoxType;
using OnNotifyMessageDialogDelegate = NotifyDialog.OnNotifyMessageDialogDelegate;
using MessageResult = NotifyDialog.MessageResult;
using TownDayNightState = QuavaRix.TownDayNightState;
using QuavaRix.Blueprint;

public class SettingWidget : PopupBaseType1
{
    /// <summary>
    /// Parent of the tab buttons; each child's name is its tab index and holds "On" and "Off"
    /// children that ChangeTab switches.
    /// </summary>
    public Transform tabs;
    /// <summary>
    /// Parent of the content views; each child is named with the same index as its tab, and only
    /// the matching view stays active.
    /// </summary>
    public Transform views;
    public Transform supportView;
    public Transform settingView;
    public Transform notiView;
    public Transform accountView;
    public Transform banListView;
    public Transform avatarResetBtn;
    public GameObject bannedPrefab;
    public GameObject notiPrefab;

    /// <summary>
    /// Language option entries, each named with the language string that InitLanguage and
    /// OnClickLocale compare against.
    /// </summary>
    public Transform[] languageList;

    /// <summary>
    /// Language picked in the locale list; it is applied only by OnClickLocalSubmit.
    /// </summary>
    private string selectedLang = string.Empty;
    /// <summary>
    /// Language in effect when the view opened; the submit button stays disabled while selectedLang
    /// equals it.
    /// </summary>
    private string orgLang = string.Empty;
    /// <summary>
    /// Filled by int.TryParse in OnClickTab, which leaves it at 0 when a tab name is not numeric.
    /// </summary>
    private int currentTab = 0;
    /// <summary>
    /// Server-side preference values as loaded from the avatar in Start; they serve as the baseline
    /// that pending edits are compared against.
    /// </summary>
    Dictionary<AvatarPreferenceType, bool> savedPreferences = new Dictionary<AvatarPreferenceType, bool>();
    /// <summary>
    /// Pending preference edits keyed by type; OnClickClose sends only the entries whose value
    /// differs from savedPreferences.
    /// </summary>
    Dictionary<AvatarPreferenceType, bool> changedPreferences = new Dictionary<AvatarPreferenceType, bool>();
    /// <summary>
    /// Mirrors the master push toggle so that OnClickTogglePushAllow can ignore callbacks that do
    /// not change the value.
    /// </summary>
    private bool pushAllAllow = false;

    /// <summary>
    /// Tab index shown each time the view is refreshed; it must match a child name under tabs and
    /// views.
    /// </summary>
    public int startTab = 1;

    /// <summary>
    /// Last unread count shown, so that OnUpdateState redraws the badge only when the adapter's
    /// count changes.
    /// </summary>
    private int hsUnreadCount = 0;

    /// <summary>
    /// Real time at which the title was pressed, used by OnReleaseTitle to measure how long it was
    /// held.
    /// </summary>
    private float pressTitleAt = 0;

    protected override void Start()
    {
        base.Start();

        SetupViewTransform(transform.Find("View"));

        // savedPreferences is read by OnUpdateView, so it has to be loaded here before the view is
        // filled; the OneToOneChatPropose key must be present or the lookup below throws.
        savedPreferences = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarPreferences;
    }

    protected override void OnUpdateView()
    {
        ChangeTab(startTab);

        // Init Setting Button
        settingView.Find("Locale/Button").GetComponent<UIButton>().isEnabled = false;

        orgLang = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Setting_Locale, string.Empty);

        // With no stored locale, the current runtime language is treated as the original choice.
        if (string.IsNullOrEmpty(orgLang) == true)
        {
            orgLang = Locale.Current.Lang;
        }

        selectedLang = orgLang;

        InitLanguage(orgLang);

        // startsActive only sets the initial state of each toggle, so these values come from the
        // saved configuration and not from user input.
        settingView.Find("Sound/Grid/1/Box").GetComponent<UIToggle>().startsActive = GameConfig.CurrentSetting.BackgroundMusic;
        settingView.Find("Sound/Grid/2/Box").GetComponent<UIToggle>().startsActive = GameConfig.CurrentSetting.FXSound;

        settingView.Find("Other/Grid/1/Box").GetComponent<UIToggle>().startsActive = GameConfig.CurrentSetting.DiaDoubleTouch;
        settingView.Find("Other/Grid/2/Box").GetComponent<UIToggle>().startsActive = savedPreferences[AvatarPreferenceType.OneToOneChatPropose];
        settingView.Find("Other/Grid/3/Box").GetComponent<UIToggle>().startsActive = GameConfig.CurrentSetting.ShowPosyRain;

        // The "only daytime" toggle is shown as checked only when the town state is DayAlways;
        // OnClickClose reads the same toggle back.
        if (ManagerBase<DataManager>.Instance.GetTown().TownDayNightState == TownDayNightState.DayAlways)
        {
            settingView.Find("Other/Grid/4/Box").GetComponent<UIToggle>().startsActive = true;
        }
        else
        {
            settingView.Find("Other/Grid/4/Box").GetComponent<UIToggle>().startsActive = false;
        }

        ResetPushView();

        supportView.Find("UserInfo/Version").GetComponent<UILabel>().text = GameConfig.GetVersionString();
        // The UserInfo ID is shown in base-32 form, the same string that OnClickCopy puts on the
        // clipboard, while the UserID label below shows the raw number.
        string lToBase32str = DataHelper.ChangeLongToBase32(GameManager.Account.UserID);
        supportView.Find("UserInfo/ID").GetComponent<UILabel>().text = string.Format("ID : {0}", lToBase32str);
        supportView.Find("UserInfo/ShardName").GetComponent<UILabel>().text = ManagerBase<DataManager>.Instance.GetResident().ShardName;
        supportView.Find("UserID").GetComponent<UILabel>().text = string.Format("ID : {0}", GameManager.Account.UserID);

        // The [u] tags are NGUI markup that underline the label text.
        supportView.Find("Info/Policy/Label").GetComponent<UILabel>().text = "[u]http://games.example/jpn/privacy/privacy.aspx[/u]";
        supportView.Find("Info/Terms/Label").GetComponent<UILabel>().text = "[u]http://games.example/jpn/privacy/terms.aspx[/u]";

        // Support
        UpdateHelpshiftNewIcon();

        UpdateExternalAccountButton();

        // Coupon info is always hidden when the view is refreshed.
        supportView.Find("CouponInfo").gameObject.SetActive(false);
    }

    /// <summary>
    /// Polls the unread help-message count on each state update and redraws the badge only when the
    /// count differs from the last one shown.
    /// </summary>
    protected override void OnUpdateState()
    {
        base.OnUpdateState();

        if (hsUnreadCount != HelpshiftAdapter.UnreadHelpshiftMessageCount)
        {
            UpdateHelpshiftNewIcon();
        }
    }

    /// <summary>
    /// Stores the count first so the next poll compares against it; the "New" badge shows for any
    /// count above zero.
    /// </summary>
    public void UpdateHelpshiftNewIcon()
    {
        hsUnreadCount = HelpshiftAdapter.UnreadHelpshiftMessageCount;
        bool visibility = (hsUnreadCount > 0);
        supportView.Find("Support/CSInquire/New").gameObject.SetActive(visibility);
    }

    /// <summary>
    /// Marks the first entry whose name equals lang as initially active; if no entry matches, none
    /// is marked.
    /// </summary>
    private void InitLanguage(string lang)
    {
        for (int i = 0; i < languageList.Length; ++i)
        {
            if (languageList[i].name.Equals(lang))
            {
                languageList[i].Find("Box").GetComponent<UIToggle>().startsActive = true;
                break;
            }
        }
    }

    /// <summary>
    /// Refreshes the linked-account tab and the outfit reset button. The Google button is red with
    /// a disconnected label when no basic external account is logged in, and green otherwise. The
    /// GameCenter button is always hidden.
    /// </summary>
    public void UpdateExternalAccountButton()
    {
        bool disconnected = (CylarixHubMain.IsLoginBasicExternalAccount() == false);

        accountView.Find("Connect/Grid/GameCenter").gameObject.SetActive(false);

        // Google
        accountView.Find("Connect/Grid/Google").gameObject.SetActive(true);
        accountView.Find("Connect/Grid/Google").GetComponent<UISprite>().spriteName = disconnected == true ? "BtBgH69Red" : "BtBgH69Green";
        accountView.Find("Connect/Grid/Google/Label").GetComponent<UILabel>().text = StringUtil.GetUIString(disconnected == true ? "Setting_GooglePlayDisconnected" : "Setting_GooglePlayConnected");

        // Facebook
        accountView.Find("Connect/Grid/Facebook").gameObject.SetActive(true);
        UpdateFBStatus();

        // Wear Reset
        if (ManagerBase<DataManager>.Instance.GetMyAvatar().OutfitOriginReplaced == true)
        {
            avatarResetBtn.Find("Crystal/Label").GetComponent<UILabel>().text = BlueprintStorage.Instance.GetConstantInt(ConstantType.OutfitOriginReplaceCostCrystal).ToNumberString();
        }
        else
        {
            avatarResetBtn.Find("Crystal/Label").GetComponent<UILabel>().text = StringUtil.GetUIString("Free");
        }

        // The double-click button is enabled only when the outfit was replaced, and it is
        // force-disabled otherwise.
        GOHelper.GetComponent<TDoubleClickButton>(avatarResetBtn.gameObject).enabled = ManagerBase<DataManager>.Instance.GetMyAvatar().OutfitOriginReplaced;

        if (GOHelper.GetComponent<TDoubleClickButton>(avatarResetBtn.gameObject).enabled == false)
        {
            TDoubleClickButton.ForceDisable(avatarResetBtn.gameObject);
        }
    }

    /// <summary>
    /// Builds the notification list in three groups: one slot per local push record, named by its
    /// ID (ID 3 becomes "03"), then one slot per server preference with Push set, then a single
    /// system slot. Every slot starts from the current master push state.
    /// </summary>
    private void ResetPushView()
    {
        this.pushAllAllow = CylarixHubPlugin.IsPushOnOff();
        notiView.Find("PushAllow/Box").GetComponent<UIToggle>().value = pushAllAllow;

        var scrollView = notiView.Find("ScrollPanel").GetComponent<UIScrollView>();

        foreach (var item in BlueprintStorage.Instance.Tables.LocalPush.Records)
        {
            var slot = NGUITools.AddChild(notiView.Find("ScrollPanel/Grid").gameObject, notiPrefab);
            slot.name = item.Value.ID.ToString("D2");
            slot.GetComponent<NotificationSlot>().UpdateLocalPushSlot(item.Value, this.pushAllAllow, scrollView);
        }

        int nIndex = 0;
        // Server slots are numbered upward from StartServerPush; with a start of 50 they become
        // "50", "51" and so on. The chat proposal preference is skipped because it has its own
        // toggle on the settings tab.
        foreach (var item in savedPreferences)
        {
            AvatarPreference avatarPrefConstants = BlueprintStorage.Instance.Tables.AvatarPreference[item.Key];
            if (avatarPrefConstants.Push == false)
            {
                continue;
            }

            if (avatarPrefConstants.Type == AvatarPreferenceType.OneToOneChatPropose)
            {
                continue;
            }

            var slot = NGUITools.AddChild(notiView.Find("ScrollPanel/Grid").gameObject, notiPrefab);
            slot.name = (GameConfig.CurrentSetting.StartServerPush + nIndex++).ToString("D2");
            slot.GetComponent<NotificationSlot>().UpdateServerPushSlot(item.Key, this.pushAllAllow, scrollView);
        }

        var systemNoti = NGUITools.AddChild(notiView.Find("ScrollPanel/Grid").gameObject, notiPrefab);
        systemNoti.name = GameConfig.CurrentSetting.SystemNoti.ToString("D2");
        systemNoti.GetComponent<NotificationSlot>().UpdateSystemPushSlot(this.pushAllAllow, scrollView);
    }
    #region Button Callbacks

    /// <summary>
    /// Does nothing unless the popup is expanded. It sends the net preference changes, returns the
    /// UI to its basic state, and then requests a day/night change if the toggle no longer matches
    /// the town.
    /// </summary>
    public void OnClickClose()
    {
        if (IsExpanded() == false)
        {
            return;
        }

        ManagerBase<WidgetManager>.Instance.HideWidget("Notice2 Widget");

        // Sync Avatar Preference
        List<QuavaRix.AvatarPreference> list = new List<QuavaRix.AvatarPreference>();

        foreach (var item in changedPreferences)
        {
            // Entries that were set back to their saved value, for example by AllPushChange, are
            // dropped here, so an unchanged preference is never sent.
            if (item.Value != savedPreferences[item.Key])
            {
                list.Add(new QuavaRix.AvatarPreference()
                {
                    Type = item.Key,
                    Active = item.Value,
                });
            }
        }

        if (list.Count > 0)
        {
            NetworkHelper.SendAvatarPreferenceUpdate(list);
        }

        // Change state
        ManagerBase<UIManager>.Instance.ChangeToBasicState();

        // The checked toggle maps to 1 and an unchecked one to 0; the request is sent only when
        // that number differs from the current state cast to int.
        int curState = (int)ManagerBase<DataManager>.Instance.GetTown().TownDayNightState;
        int newState = 0;
        if (settingView.Find("Other/Grid/4/Box").GetComponent<UIToggle>().value == true)
        {
            newState = 1;
        }

        if (curState != newState)
        {
            TownDayNightState state = (TownDayNightState)newState;
            NetworkHelper.SendTownDayNightStateChangeReq(state);
        }
    }

    private void OnNavigateBack()
    {
        OnClickClose();
    }

    public void OnClickToggleQuality(string index)
    {

    }

    /// <summary>
    /// Each sound and display toggle persists its value to local data and updates
    /// GameConfig.CurrentSetting; the sound toggles also tell the SoundManager to apply it at once.
    /// </summary>
    public void OnClickToggleMusic()
    {
        if (IsExpanded() == false)
        {
            return;
        }

        bool value = UIToggle.current.value;

        ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.Setting_Music, value);
        GameConfig.CurrentSetting.BackgroundMusic = value;

        ManagerBase<SoundManager>.Instance.ApplyBackgroundMusic();
    }

    public void OnClickToggleEffect()
    {
        if (IsExpanded() == false)
        {
            return;
        }

        bool value = UIToggle.current.value;

        ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.Setting_FXSound, value);
        GameConfig.CurrentSetting.FXSound = value;

        ManagerBase<SoundManager>.Instance.ApplyFXSound();
    }

    public void OnClickToggleDiaDoubleTouch()
    {
        if (IsExpanded() == false)
        {
            return;
        }

        bool value = UIToggle.current.value;

        ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.Setting_DiaDoubleTouch, value);
        GameConfig.CurrentSetting.DiaDoubleTouch = value;
    }

    public void OnClickTogglePosyRainTouch()
    {
        if (IsExpanded() == false)
        {
            return;
        }

        bool value = UIToggle.current.value;

        ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.Setting_ShowPosyRain, value);
        GameConfig.CurrentSetting.ShowPosyRain = value;
    }

    public void OnClickToggleOnlyDaytimeTouch()
    {
        if (IsExpanded() == false)
        {
            return;
        }

        bool value = UIToggle.current.value;

        // Only the local data entry is written here; the town state itself is changed by
        // OnClickClose.
        ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.Setting_OnlyDayTime, value);
    }

    public void OnClickLocale(string lang)
    {
        if (IsExpanded() == false)
        {
            return;
        }

        this.selectedLang = lang;

        settingView.Find("Locale/Button").GetComponent<UIButton>().isEnabled = !selectedLang.Equals(orgLang);
    }

    /// <summary>
    /// Resets the cached blueprint and dialog data and saves the new locale before closing the town
    /// connection and returning to the front-end menu. Enum.Parse throws if selectedLang names no
    /// Language value.
    /// </summary>
    public void OnClickLocalSubmit()
    {
        if (string.IsNullOrEmpty(this.selectedLang) == false)
        {
            BlueprintStorage.Instance.Reset();
            DialogStorage.Instance.Reset();
            Language lang = (Language)Enum.Parse(typeof(Language), selectedLang);
            ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.Setting_Locale, lang.ToString());
            ManagerBase<DataManager>.Instance.GetLocal().Save();
            ManagerBase<NetworkManager>.Instance.CloseTownServer();
            SceneHelper.BackToFrontendMenu();
        }
    }

    public void OnClickCSInquire()
    {
        HelpshiftAdapter.OpenConversation();
    }

    /// <summary>
    /// The developer settings view opens only on the two Dev distribution targets and does nothing
    /// otherwise.
    /// </summary>
    public void OnClickDeveloperSetting()
    {
        if (GameConfig.Build.DistroTarget == DistributionTarget.Dev_TH ||
            GameConfig.Build.DistroTarget == DistributionTarget.Dev_JP)
        {
            ManagerBase<UIManager>.Instance.ChangeState(new UIStateGUIView("Developer Setting Widget"));
        }
    }

    public void OnClickCoupon()
    {
        ManagerBase<WidgetManager>.Instance.ShowWidget("Coupon Widget");
    }

    /// <summary>
    /// Shows the wait panel, which stops itself after two seconds. It then signs out when an
    /// external account is logged in, or starts the login otherwise.
    /// </summary>
    public void OnClickGoogle()
    {
        WaitPanelStart(true);

        if (CylarixHubMain.IsLoginBasicExternalAccount() == true)
        {
            CylarixHubMain.Instance.GooglePlayGamesSignOut();
        }
        else
        {
            CylarixHubMain.Instance.LoginBasicExternalAccount();
        }
    }
    public void OnClickGameCenter()
    {
        WaitPanelStart(true);

        if (CylarixHubMain.IsLoginBasicExternalAccount() == true)
        {
            CylarixHubMain.Instance.CheckExternalBaseAccount();
        }
        else
        {
            CylarixHubMain.Instance.LoginBasicExternalAccount();
        }
    }
    public void OnClickFacebookUrl()
    {
        Application.OpenURL("https://www.facebook.com/pokettown");
    }

    public void OnClickPrivacy()
    {
        Application.OpenURL("http://games.example/jpn/privacy/privacy.aspx");
    }

    public void OnClickTerms()
    {
        Application.OpenURL("http://games.example/jpn/privacy/terms.aspx");
    }

    /// <summary>
    /// Copies the same base-32 form of the user ID that the support view displays.
    /// </summary>
    public void OnClickCopy()
    {
        string lToBase32str = DataHelper.ChangeLongToBase32(GameManager.Account.UserID);

        TNativeCalls.CopyToClipboard(lToBase32str);
    }

    /// <summary>
    /// Records the chat proposal toggle as a pending change only while it differs from the saved
    /// value, and removes it once it matches again.
    /// </summary>
    public void OnClickToggleChat()
    {
        if (IsExpanded() == false)
        {
            return;
        }

        bool value = UIToggle.current.value;

        if (value != savedPreferences[AvatarPreferenceType.OneToOneChatPropose])
        {
            changedPreferences.Add(AvatarPreferenceType.OneToOneChatPropose, value);
        }
        else if (changedPreferences.ContainsKey(AvatarPreferenceType.OneToOneChatPropose) == true)
        {
            changedPreferences.Remove(AvatarPreferenceType.OneToOneChatPropose);
        }
    }

    /// <summary>
    /// ID 0 and IDs missing from the LocalPush table are ignored. Otherwise the value is stored in
    /// local data under the record's Name, the same key that AllPushChange writes.
    /// </summary>
    public void OnClickToggleLocal(int localPushID, bool value)
    {
        if (IsExpanded() == false)
        {
            return;
        }

        if (localPushID == 0)
        {
            return;
        }

        LocalPush localPush = BlueprintStorage.Instance.Tables.LocalPush[localPushID];
        if (localPush == null)
        {
            return;
        }

        ManagerBase<DataManager>.Instance.GetLocal().SetData(localPush.Name, value);
    }

    public void OnClickToggleServer(AvatarPreferenceType type, bool value)
    {
        if (IsExpanded() == false)
        {
            return;
        }

        if (type == AvatarPreferenceType.None)
        {
            return;
        }

        // Toggling back to the saved value drops any earlier pending entry.
        if (value != savedPreferences[type])
        {
            changedPreferences[type] = value;
        }
        else
        {
            changedPreferences.Remove(type);
        }
    }

    /// <summary>
    /// The system slot toggles the hub push group configured in GameConfig directly, with no
    /// pending state.
    /// </summary>
    public void OnClickToggleSystem(bool value)
    {
        if (IsExpanded() == false)
        {
            return;
        }

        CylarixHubPlugin.SetGroupPushOnOff(GameConfig.CurrentSetting.HubPushGroupId, value);
    }

    /// <summary>
    /// Runs only for real toggle callbacks that change the master value. It applies the value to
    /// every push source and then shows or hides the check box of every slot whose name parses to a
    /// positive number. Enabling push also shows a notice for three seconds.
    /// </summary>
    public void OnClickTogglePushAllow()
    {
        if (IsExpanded() == false || UIToggle.current == null)
        {
            return;
        }

        var value = UIToggle.current.value;
        if (pushAllAllow == value)
        {
            return;
        }
        pushAllAllow = value;

        AllPushChange(value);

        foreach (Transform item in notiView.Find("ScrollPanel/Grid"))
        {
            int id = 0;
            int.TryParse(item.name, out id);
            if (id > 0)
            {
                item.Find("Box").gameObject.SetActive(value);
                item.Find("Box").GetComponent<UIToggle>().value = value;
                item.Find("Check").gameObject.SetActive(value);
                item.Find("Disable").gameObject.SetActive(!value);
            }
        }

        if (value == true)
        {
            // Reuses the notice widget if it is already open, otherwise it opens one.
            Notice2Widget noticeWidget = ManagerBase<WidgetManager>.Instance.GetWidget<Notice2Widget>("Notice2 Widget");
            if (noticeWidget == null)
            {
                noticeWidget = ManagerBase<WidgetManager>.Instance.ShowWidget("Notice2 Widget") as Notice2Widget;
            }
            noticeWidget.SetNoticeString(StringUtil.GetUIString("Setting_PushNotice"));
            StartCoroutine(HideNotice());
        }
    }

    /// <summary>
    /// Writes the value for every local push record and marks every server preference except chat
    /// proposal as pending. It also turns hub push on or off.
    /// </summary>
    private void AllPushChange(bool value)
    {
        foreach (var item in BlueprintStorage.Instance.Tables.LocalPush.Records)
        {
            ManagerBase<DataManager>.Instance.GetLocal().SetData(item.Value.Name, value);
        }

        foreach (var item in savedPreferences)
        {
            if (item.Key == AvatarPreferenceType.OneToOneChatPropose)
            {
                continue;
            }
            changedPreferences[item.Key] = value;
        }

        CylarixHubMain.Instance.SetPushEnabled(value);
    }

    /// <summary>
    /// Hides the notice after three seconds, but only if the popup is still expanded by then.
    /// WaitPanelStart and WaitPanelStop stop this coroutine as well.
    /// </summary>
    private IEnumerator HideNotice()
    {
        yield return new WaitForSeconds(3.0f);
        if (IsExpanded() == false)
        {
            yield break;
        }
        ManagerBase<WidgetManager>.Instance.HideWidget("Notice2 Widget");
    }

    /// <summary>
    /// These account actions open the Account Widget in a given state, and only when it is not
    /// already active.
    /// </summary>
    public void OnClickCreateID()
    {
        if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Account Widget") == false)
        {
            AccountWidget widget = ManagerBase<WidgetManager>.Instance.ShowWidget("Account Widget") as AccountWidget;
            widget.state = AccountWidget.AccountWidgetState.CreateDesc;
        }
    }

    public void OnClickInputID()
    {
        if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Account Widget") == false)
        {
            AccountWidget widget = ManagerBase<WidgetManager>.Instance.ShowWidget("Account Widget") as AccountWidget;
            widget.state = AccountWidget.AccountWidgetState.InputDesc;
        }
    }

    /// <summary>
    /// A replaced outfit can be reset only when the avatar holds at least the crystal cost; with a
    /// cost of 100 and 99 crystals the diamond shop opens instead. An outfit that was never
    /// replaced opens the reset directly.
    /// </summary>
    public void OnClickAvatarLook()
    {
        if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Account Widget") == false)
        {
            if (ManagerBase<DataManager>.Instance.GetMyAvatar().OutfitOriginReplaced == true)
            {
                int requireCrystal = BlueprintStorage.Instance.GetConstantInt(ConstantType.OutfitOriginReplaceCostCrystal);

                if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal >= requireCrystal)
                {
                    AccountWidget widget = ManagerBase<WidgetManager>.Instance.ShowWidget("Account Widget") as AccountWidget;
                    widget.state = AccountWidget.AccountWidgetState.Reset;
                }
                else
                {
                    ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
                }
            }
            else
            {
                AccountWidget widget = ManagerBase<WidgetManager>.Instance.ShowWidget("Account Widget") as AccountWidget;
                widget.state = AccountWidget.AccountWidgetState.Reset;
            }
        }
    }

    /// <summary>
    /// The tab's GameObject name must be its numeric index; a null tab or a name that does not
    /// parse leaves the view as it is.
    /// </summary>
    public void OnClickTab(GameObject tab)
    {
        if (tab != null && int.TryParse(tab.name, out currentTab) == true)
        {
            ChangeTab(currentTab);
        }
    }

    private void ChangeTab(int index)
    {
        foreach (Transform item in tabs)
        {
            bool isOn = item.gameObject.name == index.ToString();
            item.Find("On").gameObject.SetActive(isOn);
            item.Find("Off").gameObject.SetActive(isOn == false);
        }

        foreach (Transform item in views)
        {
            bool isVisible = item.gameObject.name == index.ToString();
            item.gameObject.SetActive(isVisible);
        }
    }

    /// <summary>
    /// Shows the Facebook button as red when logged out and blue when logged in, with the matching
    /// label.
    /// </summary>
    public void UpdateFBStatus()
    {
        Transform trans = accountView.Find("Connect/Grid/Facebook");
        
        string labelText = string.Empty;
        string spriteName = null;
        
        if (!FacebookHelper.IsLoggedIn()) 
        {
            labelText = StringUtil.GetUIString("Setting_Facebook_Disconnected");
						spriteName = "BtBgH69Red";
            trans.transform.Find("Icon").gameObject.SetActive(true);
        }
        else 
        {
            labelText = StringUtil.GetUIString("Setting_Facebook_Connected");
						spriteName = "BtBgH68Blue";
            trans.transform.Find("Icon").gameObject.SetActive(true);
        }

        trans.transform.Find("Label").GetComponent<UILabel>().text = labelText;
        trans.GetComponent<UISprite>().spriteName = spriteName;
    }

    public void OnClickFacebook()
    {
        if (!FacebookHelper.IsLoggedIn())
        {
            FacebookHelper.FBLogin();
        }
        else
        {
            FacebookHelper.FBLogout();
        }
    }

    public void OnClickFAQ()
    {
        if (!ManagerBase<WidgetManager>.Instance.IsWidgetActive("FAQ Widget"))
        {
            ManagerBase<UIManager>.Instance.ChangeToGUIView("FAQ Widget");
        }
    }

    public void OnPressTitle()
    {
        pressTitleAt = RealTime.time;
    }

    /// <summary>
    /// Opens the info console only when the title was held for more than 20 seconds of real time.
    /// </summary>
    public void OnReleaseTitle()
    {
        if (RealTime.time - pressTitleAt > 20f)
        {
            UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Layout/GameInfoConsole", typeof(GameObject)));
        }
    }

    #endregion

    /// <summary>
    /// Starts the wait animation. With autoStop, it first stops every coroutine on this component,
    /// including a pending HideNotice, and then schedules a stop after two seconds.
    /// </summary>
    public void WaitPanelStart(bool autoStop)
    {
        viewTransform.Find("WaitPanel").GetComponent<TWaitPanel>().Play();

        if (autoStop == true)
        {
            StopAllCoroutines();
            StartCoroutine(AutoWaitPanelStop());
        }
    }

    /// <summary>
    /// Also stops every running coroutine on this component, so a pending auto stop cannot fire
    /// later.
    /// </summary>
    public void WaitPanelStop()
    {
        StopAllCoroutines();
        viewTransform.Find("WaitPanel").GetComponent<TWaitPanel>().Stop();
    }

    private IEnumerator AutoWaitPanelStop()
    {
        yield return new WaitForSeconds(2.0f);
        WaitPanelStop();
    }
}
