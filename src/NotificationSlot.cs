/*
 * Sets up one row of the notification settings list as a local, server or system push toggle, and
 * passes the player's toggle changes to the settings widget. Each Update method records which kind
 * of push the row is, along with its local ID or server preference type. It then sets the label's
 * string ID and the checkbox state from stored data. OnClickCheckBox later reads that recorded
 * kind to pick which SettingWidget handler gets the new value, so an Update method must run before
 * the first click.
 */
using UnityEngine;

using QuavaRix;
using QuavaRix.Blueprint;
using Core;

public class NotificationSlot : MonoBehaviour
{
    /// <summary>
    /// A new slot starts at NONE, and OnClickCheckBox forwards nothing while pushtype still holds
    /// it.
    /// </summary>
    private enum PushType { NONE, LOCAL, SERVER, SYSTEM }

    private PushType pushtype;
    private int localPushID;
    private AvatarPreferenceType serverType;

    public NotificationSlot() { }

    public void UpdateLocalPushSlot(LocalPush localPushRef, bool pushAll, UIScrollView scrollView)
    {
        pushtype = PushType.LOCAL;
        localPushID = localPushRef.ID;

        // 컴포넌트 설정
        transform.Find("Label").GetComponent<TLocalizedString>().stringID = "Setting_Noti_" + localPushRef.Name;

        // The local flag is looked up by the push's name, and true is passed as the default, so a
        // push with no stored flag counts as on.
        bool isOn = ManagerBase<DataManager>.Instance.GetLocal().GetData(localPushRef.Name, true);
        transform.Find("Box").GetComponent<UIToggle>().value = isOn;

        // Child Off
        transform.Find("Box").gameObject.SetActive(pushAll);
        transform.Find("Check").gameObject.SetActive(pushAll);
        // Disable is shown exactly when Box and Check are hidden, so while the master switch
        // pushAll is off the row cannot be toggled on its own.
        transform.Find("Disable").gameObject.SetActive(!pushAll);
    }

    public void UpdateServerPushSlot(AvatarPreferenceType type, bool pushAll, UIScrollView scrollView)
    {
        pushtype = PushType.SERVER;
        serverType = type;

        // 컴포넌트 설정
        transform.Find("Label").GetComponent<TLocalizedString>().stringID = "Setting_Noti_" + type.ToString();

        // The checkbox mirrors the avatar's server-side preference for this type rather than a
        // locally stored flag.
        transform.Find("Box").GetComponent<UIToggle>().value = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarPreferences[type];

        // Child Off
        transform.Find("Box").gameObject.SetActive(pushAll);
        transform.Find("Check").gameObject.SetActive(pushAll);
        transform.Find("Disable").gameObject.SetActive(!pushAll);
    }

    public void UpdateSystemPushSlot(bool pushAll, UIScrollView scrollView)
    {
        pushtype = PushType.SYSTEM;

        // 컴포넌트 설정
        transform.Find("Label").GetComponent<TLocalizedString>().stringID = "Setting_Noti_" + GameConfig.CurrentSetting.SystemNoti.ToString("D2");
        // The label ID ends in SystemNoti as a two-digit number, so 3 gives "Setting_Noti_03". The
        // toggle's initial state comes from the hub push group's on/off state.
        transform.Find("Box").GetComponent<UIToggle>().startsActive = CylarixHubPlugin.GetGroupPushOnOff(GameConfig.CurrentSetting.HubPushGroupId);
    }

    public void OnClickCheckBox()
    {
        // The toggle already holds its new value when this runs, and that value is passed on
        // unchanged.
        bool value = transform.Find("Box").GetComponent<UIToggle>().value;

        // If no widget named "Setting Widget" is found, the click has no effect.
        var widget = ManagerBase<WidgetManager>.Instance.GetWidget<SettingWidget>("Setting Widget");

        if (widget != null)
        {
            if (pushtype == PushType.LOCAL)
                widget.OnClickToggleLocal(localPushID, value);
            else if (pushtype == PushType.SERVER)
                widget.OnClickToggleServer(serverType, value);
            else if (pushtype == PushType.SYSTEM)
                widget.OnClickToggleSystem(value);
        }
    }
}
