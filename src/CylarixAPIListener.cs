/*
 * Parses the JSON text of each platform callback with MiniJSON and turns it into game-side
 * effects: fields on GameManager.Account, dialogs and widgets, follow-up CylarixHubPlugin calls,
 * and result reports to the owning CylarixHubMain. The only state the handlers share is the
 * parent's callbackMsg, which holds the text of whichever callback last wrote it. Several handlers
 * index required keys directly and cast them, so a body without those keys or with other types
 * throws out of the handler. Optional keys are guarded with ContainsKey and fall back to 0 or an
 * empty string. One flow spans several handlers: onSuccessExternalLogin stores the external id,
 * and onCheckExternalAccountStatus later reads it back from the Account when it registers the
 * external account.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Receives every platform SDK callback as a JSON string. Handlers that report results pass them to
/// CylarixHubMain through its Set...CallbackResult methods; most of the others only record the
/// message in callbackMsg.
/// </summary>
class CylarixAPIListener : CylarixAPIInterface
{
  /// <summary>
  /// Set once in the constructor and never replaced; every handler that reports a result or records
  /// callbackMsg goes through it, so it must be non-null.
  /// </summary>
  private CylarixHubMain parent;

  public CylarixAPIListener(CylarixHubMain _parent)
  {
    parent = _parent;
  }

  public void onInitialize(String msg)
  {
    parent.callbackMsg = "onInitialize";
    LCon.Log(parent.callbackMsg);
    // The body is ignored: success always reports status 0 and an empty message.
    parent.SetInitCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS, 0, string.Empty);
    LCon.Log(" <= Cylarix Initialize");
  }

  public void onFailedToInitialize(String msg)
  {
    parent.callbackMsg = "onFailedToInitialize\r\n" + msg;
    LCon.Log(parent.callbackMsg);

    Dictionary<string, object> responseData = Json.Deserialize(msg) as Dictionary<string, object>;

    // MiniJSON yields integer numbers as long, so statusCode is read as long and narrowed to int
    // only when it is reported.
    long statusCode = 0;
    string result = string.Empty;

    // Both fields are optional and default to 0 and an empty string. A body that is not a JSON
    // object leaves responseData null, and both fields keep their defaults.
    if(null != responseData && true == responseData.ContainsKey("statusCode"))
      statusCode = (long)responseData["statusCode"];

    if(null != responseData && true == responseData.ContainsKey("result"))
      result = (string)responseData["result"];

    parent.SetInitCallbackResult(CylarixHubMain.CylarixAPIResult.FAILED, (int)statusCode, result);
    LCon.Log(" <= Cylarix Initialize Failed");
  }

  public void onValidSession(String msg)
  {
    parent.callbackMsg = "onValidSession\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onInvalidSession(String msg)
  {
    parent.callbackMsg = "onInvalidSession\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onLogin(String msg)
  {
    parent.callbackMsg = "onLogin\r\n" + msg;
    LCon.Log(parent.callbackMsg);

    Dictionary<string, object> responseData = Json.Deserialize(msg) as Dictionary<string, object>;

    long statusCode = 0;
    string userId = string.Empty;
    long shardId = 0;
    string nickName = string.Empty;
    long level = 0;

    // Unlike onFailedToInitialize, this handler does not guard against a body that is not a JSON
    // object, and result must be an object. Its four fields are optional and keep their defaults
    // when absent.
    if(true == responseData.ContainsKey("statusCode"))
      statusCode = (long)responseData["statusCode"];

    Dictionary<string, object> resultData = (Dictionary<string, object>)responseData["result"];

    if(true == resultData.ContainsKey("user_id"))
      userId = (string)resultData["user_id"];

    if(true == resultData.ContainsKey("shard_id"))
      shardId = (long)resultData["shard_id"];

    if(true == resultData.ContainsKey("nick_name"))
      nickName = (string)resultData["nick_name"];

    if (true == resultData.ContainsKey("level"))
      level = (long)resultData["level"];

    Debug.Log(userId);

    // user_id arrives as a string and must hold a number. If the key is missing, long.Parse gets
    // the empty default and throws FormatException, and no login result is reported.
    GameManager.Account.UserID = long.Parse(userId);
    GameManager.Account.Nickname = nickName;
    GameManager.Account.Level = (int)level;
    // Runs only after UserID, Nickname and Level are filled in, and passes NoShardUserID as text.
    AppsFlyerAdapter.Initialize(GameManager.Account.NoShardUserID.ToString());

    //Update.
    parent.SetLoginCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS, (int)statusCode, string.Empty);

    // Runs after the login result has already been handed to the parent.
    HelpshiftAdapter.UpdateUserInfo();

    LCon.Log(" <= Cylarix Login");
  }

  public void onFailedToLogin(String msg)
  {
    parent.callbackMsg = "onFailedToLogin\r\n" + msg;
    LCon.Log(parent.callbackMsg);

    long statusCode = 0;
    string result = string.Empty;

    // The parse is wrapped so malformed JSON still reports FAILED, with status 0 and an empty
    // result. onFailedToInitialize checks for a body that is not a JSON object instead.
    try
    {
      Dictionary<string, object> responseData = Json.Deserialize(msg) as Dictionary<string, object>;
      if(true == responseData.ContainsKey("statusCode"))
        statusCode = (long)responseData["statusCode"];

      // If statusCode is read but result is not a string, the cast throws inside the try and
      // statusCode keeps its parsed value. For example, {"statusCode":7,"result":{}} reports
      // FAILED, 7 and an empty result.
      if(true == responseData.ContainsKey("result"))
        result = (string)responseData["result"];
    }
    catch {}

    //Update.
    parent.SetLoginCallbackResult(CylarixHubMain.CylarixAPIResult.FAILED, (int)statusCode, result);

    LCon.Log(" <= Cylarix Login Failed");
  }

  public void onLogout(String msg)
  {
    parent.callbackMsg = "onLogout\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onFailedToLogout(String msg)
  {
    parent.callbackMsg = "onFailedToLogout\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onUnRegister(String msg)
  {
    parent.callbackMsg = "onUnRegister\r\n" + msg;
    LCon.Log(parent.callbackMsg);

    // After a platform unregister succeeds, a request built from a new AuthCtxUnregister goes to
    // the game server; the failure handler sends nothing.
    NetworkHelper.SendAvatarUnregister(new AuthCtxUnregister());
  }

  public void onFailedToUnRegister(String msg)
  {
    parent.callbackMsg = "onFailedToUnRegister\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onLocalUser(String msg)
  {
    parent.callbackMsg = "onLocalUser";
    LCon.Log(parent.callbackMsg);
  }

  public void onFailedToLocalUser(String msg)
  {
    parent.callbackMsg = "onFailedToLocalUser\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onSendMessage(String msg)
  {
    parent.callbackMsg = "onSendMessage\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onFailedToSendMessage(String msg)
  {
    parent.callbackMsg = "onFailedToSendMessage\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onFriends(String msg)
  {
    parent.callbackMsg = "onFriends";
    LCon.Log(parent.callbackMsg);
  }

  public void onFailedToFriends(String msg)
  {
    parent.callbackMsg = "onFailedToFriends\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onInviteBySms(String msg)
  {
    parent.callbackMsg = "onInviteBySms\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onFailedToInviteBySms(String msg)
  {
    parent.callbackMsg = "onFailedToInviteBySms\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onShowProfilePage(String msg)
  {
    parent.callbackMsg = "onShowProfile\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onShowArticlePage(String msg)
  {
    parent.callbackMsg = "onShowArticlePage\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onShowArticleContentPage(String msg)
  {
    parent.callbackMsg = "onShowArticleContentPage\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onShowLoginGuidePage(String msg)
  {
    parent.callbackMsg = "onShowLoginGuidePage\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onShowAccountSettingPage(String msg)
  {
    parent.callbackMsg = "onShowAccountSettingPage\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onAndroidPushMessage(String msg)
  {
    // The push body is left out of callbackMsg and shown in a dialog instead; onIOSPushMessage
    // does the same.
    parent.callbackMsg = "onAndroidPushMessage\r\n";
    LCon.Log(parent.callbackMsg);
    CylarixHubPlugin.ShowDialog("onAndroidPushMessage", msg);
  }

  public void onIOSPushMessage(String msg)
  {
    parent.callbackMsg = "onIOSPushMessage\r\n";
    LCon.Log(parent.callbackMsg);
    CylarixHubPlugin.ShowDialog("onIOSPushMessage", msg);
  }

  public void onRequestGameFriend(String msg)
  {
    parent.callbackMsg = "onRequestGameFriend\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onFailedToRequestGameFriend(String msg)
  {
    parent.callbackMsg = "onFailedToRequestGameFriend\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onAcceptFriend(String msg)
  {
    parent.callbackMsg = "onAcceptFriend\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onFailedToAcceptFriend(String msg)
  {
    parent.callbackMsg = "onFailedToAcceptFriend\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onRefuseFriend(String msg)
  {
    parent.callbackMsg = "onRefuseFriend\r\n" + msg;
    LCon.Log(parent.callbackMsg);
  }

  public void onFailedToRefuseFriend(String msg)
  {
    parent.callbackMsg = "onFailedToRefuseFriend\r\n" + msg;
  }

  public void onGetFriendRequestList(String msg)
  {
    // As with push messages, the list text goes only to the dialog, not into callbackMsg.
    parent.callbackMsg = "onGetFriendRequestList\r\n";
    CylarixHubPlugin.ShowDialog("onGetFriendRequestList", msg);
  }

  public void onFailedToGetFriendRequestList(String msg)
  {
    parent.callbackMsg = "onFailedToGetFriendRequestList\r\n";
  }

  public void onRandomGameUserList(String msg) {
    parent.callbackMsg = "onRandomGameUserList\r\n";
    CylarixHubPlugin.ShowDialog("onRandomGameUserList", msg);
  }

  public void onFailedToRandomGameUserList(String msg)
  {
    parent.callbackMsg = "onFailedToRandomGameUserList\r\n" + msg;
  }

  public void onStoreLinkUrl(String msg) {
    parent.callbackMsg = "onStoreLinkUrl\r\n" + msg;
    // Expects result to be an object holding down_url as a string and passes the URL to
    // SetStoreLinkUrl unchanged. The statusCode key must also be present as an integer.
    Dictionary<string, object> responseData = Json.Deserialize(msg) as Dictionary<string, object>;
    Dictionary<string, object> resultList = (Dictionary<string, object>)responseData["result"];
    long statusCode = (long)responseData["statusCode"];
    string url = (string)resultList["down_url"];

    //Update
    parent.SetStoreLinkUrl(url);
  }

  public void onFailedToStoreLinkUrl(String msg) {
    parent.callbackMsg = "onFailedToStoreLinkUrl\r\n" + msg;
  }

  public void onSendSms(String msg)
  {
    parent.callbackMsg = "onSendSms\r\n" + msg;
  }

  public void onFailedToSendSms(String msg)
  {
    parent.callbackMsg = "onFailedToSendSms\r\n" + msg;
  }

  public void onModifyNickName(String msg)
  {
    parent.callbackMsg = "onModifyNickName\r\n" + msg;
  }

  public void onFailedToModifyNickName(String msg)
  {
    parent.callbackMsg = "onFailedToModifyNickName\r\n" + msg;
  }

  public void onGetSmsAuthCode(String msg)
  {
  }

  public void onFailedToGetSmsAuthCode(String msg)
  {
  }

  public void onVerifySmsCode(String msg)
  {
  }

  public void onFailedToVerifySmsCode(String msg)
  {
  }

  public void onQueryUserForReward(String msg)
  {
    parent.callbackMsg = "onQueryUserForReward\r\n" + msg;
  }

  public void onFailedToQueryUserForReward(String msg)
  {
    parent.callbackMsg = "onFailedToQueryUserForReward\r\n" + msg;
  }

  public void onOldUser(String msg)
  {
    parent.callbackMsg = "onOldUser\r\n" + msg;
  }

  public void onFailedToOldUser(String msg)
  {
    parent.callbackMsg = "onFailedToOldUser\r\n" + msg;
  }

  public void onGetRecommendCodeFromSMSMMS(String msg)
  {
    parent.callbackMsg = "onGetRecommendCodeFromSMSMMS\r\n";
    // The dialog title here has no "on" prefix, unlike callbackMsg.
    CylarixHubPlugin.ShowDialog("GetRecommendCodeFromSMSMMS", msg);
  }

  public void onFailedToGetRecommendCodeFromSMSMMS(String msg)
  {
    parent.callbackMsg = "onFailedToGetRecommendCodeFromSMSMMS\r\n" + msg;
  }

  public void onGetRejoinTimestamp(string msg)
  {
    parent.callbackMsg = "onGetRejoinTimestamp\r\n" + msg;

    // result must be an object whose timestamp is an integer.
    Dictionary<string, object> responseData = Json.Deserialize(msg) as Dictionary<string, object>;
    Dictionary<string, object> resultData = (Dictionary<string, object>)responseData["result"];
    long timestamp = (long)resultData["timestamp"];

    // A zero timestamp unregisters at once, without asking.
    if (0 == timestamp)
    {
      CylarixHubPlugin.UnRegister();
    }
    else
    {
      // 1000 * 60 * 60 = 3,600,000 milliseconds per hour, and integer division truncates. So
      // 9,000,000 shows 2 hours, and anything under 3,600,000 shows 0.
      long convertFactor = 1000 * 60 * 60;
      long times = timestamp / convertFactor;
      string showingMsg = "do you want to continue? if you select \'yes\', you will signin after " + times + "hours";
      // The answer arrives later in onDiaolgResult; nothing else happens here.
      CylarixHubPlugin.ShowYesNoDialog("alert", showingMsg , onDiaolgResult);
    }
  }

  public void onFailedToGetRejoinTimestamp(string msg)
  {
    parent.callbackMsg = "onFailedToGetRejoinTimestamp\r\n" + msg;
  }

  private void onDiaolgResult(bool isPositive)
  {
    // Only a positive answer unregisters; a negative one leaves the account as it is and reports
    // nothing.
    if(true == isPositive)
    {
      CylarixHubPlugin.UnRegister();
    }
  }

  public void onShowClanArticlePage(String msg)
  {
    parent.callbackMsg = "onShowClanArticlePage\r\n" + msg;

  }

  public void onHasNewArticle(string msg)
  {
    parent.callbackMsg = "onHasNewArticle\r\n" + msg;
  }

  public void onHasNewClanArticle(string msg)
  {
    parent.callbackMsg = "onHasNewClanArticle\r\n" + msg;
  }

  public void onRegistPhoneNumber(string msg)
  {
    parent.callbackMsg = "onRegistPhoneNumber\r\n" + msg;

  }

  public void onFailedToRegistPhoneNumber(string msg)
  {
    parent.callbackMsg = "onFailedToRegistPhoneNumber\r\n" + msg;
  }

  public void onQueryRegistedPhoneInfo(string msg)
  {
    parent.callbackMsg = "onQueryRegistedPhoneInfo\r\n" + msg;
    CylarixHubPlugin.ShowDialog("onQueryRegistedPhoneInfo", msg);
  }

  public void onFailedToQueryRegistedPhoneInfo(string msg)
  {
    parent.callbackMsg = "onFailedToQueryRegistedPhoneInfo\r\n" + msg;
  }

  public void onGetFriendsEx(String msg)
  {
    parent.callbackMsg = "onGetFriendsEx";
  }

  public void onFailedToGetFriendsEx(String msg)
  {
    parent.callbackMsg = "onFailedToGetFriendsEx\r\n" + msg;
  }

  public void onInitTimeline(string msg)
  {
    parent.callbackMsg = "onInitTimeline";
    // Opens the timeline refresh before the first fetch; onRefreshTimeline repeats
    // GetTimelineList, and onGetTimelineList only records the callback.
    CylarixHubPlugin.OpenRefreshTimeline();
    CylarixHubPlugin.GetTimelineList();
  }

  public void onNewTimeline(string msg)
  {
    parent.callbackMsg = "onNewTimeline";
    CylarixHubPlugin.ShowDialog("onNewTimeline", "new timeline message exist");
  }

  public void onRefreshTimeline(string msg)
  {
    parent.callbackMsg = "onRefreshTimeline";
    CylarixHubPlugin.GetTimelineList();
  }

  public void onGetTimelineList(string msg)
  {
    parent.callbackMsg = "onGetTimelineList";
  }

  public void onSendTimelineMessage(string msg) {
    parent.callbackMsg = "onSendTimelineMessage :" + msg;
  }

  public void onFailedToSendTimelineMessage(string msg) {
    parent.callbackMsg = "onFailedToSendTimelineMessage :" + msg;
  }

  public void onSystemPopup(string msg) {
    parent.callbackMsg = "onSystemPopup callback.";
  }

  public void onInviteByIMessage(string msg) {
    parent.callbackMsg = "onInviteByIMessage :" + msg;
  }

  public void onFailedToInviteByIMessage(string msg) {
    parent.callbackMsg = "onFailedToInviteByIMessage :" + msg;
  }

  public void onGetInvitationList(string msg) {
  }

  public void onGetInflowFriends(string msg) {
  }

  public void onReconnectRequired(string msg)
  {
    parent.callbackMsg = "onReconnectRequired";
    CylarixHubPlugin.ShowToast("reconnect requered", false);
    // Starts a new platform login right after the toast, without waiting for any user choice.
    CylarixHubPlugin.Login();
  }

  public void onQueryInvitedUserReward(string msg) {
  }

  public void onFailedToSendInvitationMessage(string msg) {
  }

  public void onFailedGetCountryList(String msg)
  {
    // The raw callback text becomes the message and the status is fixed at 0. The stored country
    // codes keep their earlier values.
    parent.SetGetCountryListCallbackResult(CylarixHubMain.CylarixAPIResult.FAILED, 0, msg);
  }

  public void onGetCountryList(String msg)
  {
    Dictionary<string, object> responseData = Json.Deserialize(msg) as Dictionary<string, object>;
    // result must be an object.
    Dictionary<string, object> resultData = (Dictionary<string, object>)responseData["result"];

    // Each of the three keys is optional, and a missing one clears the stored code to empty
    // instead of keeping an older value. So after this call all three codes come from this
    // response alone.
    if(true == resultData.ContainsKey("mcc_country"))
    {
      string mccCountryCode = (string)resultData["mcc_country"];
      GameManager.Account.MccCountryCode = mccCountryCode;
    }
    else
    {
      GameManager.Account.MccCountryCode = string.Empty;
    }

    if (true == resultData.ContainsKey("ip_country"))
    {
      string ipCountryCode = (string)resultData["ip_country"];
      GameManager.Account.IpCountryCode = ipCountryCode;
    }
    else
    {
      GameManager.Account.IpCountryCode = string.Empty;
    }

    if (true == resultData.ContainsKey("device_country"))
    {
      string deviceCountryCode = (string)resultData["device_country"];
      GameManager.Account.DeviceCountryCode = deviceCountryCode;
    }
    else
    {
      GameManager.Account.DeviceCountryCode = string.Empty;
    }

    // Status 0 is reported whatever the response's own statusCode was.
    parent.SetGetCountryListCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS, 0, string.Empty);
  }

  public void onFailedSetShardId(string msg)
  {
    // Both shard outcomes report status 0; only failure carries text, the raw callback body.
    parent.SetShardIdCallbackResult(CylarixHubMain.CylarixAPIResult.FAILED, 0, msg);
  }

  public void onSetShardId(string msg)
  {
    parent.SetShardIdCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS, 0, string.Empty);
  }

  public void onCheckClientVersion(string msg)
  {
    Dictionary<string, object> responseData = Json.Deserialize(msg) as Dictionary<string, object>;
    Dictionary<string, object> resultData = (Dictionary<string, object>)responseData["result"];

    // An empty result object, or one without system_popup_type_id, skips to the SUCCESS report at
    // the end.
    if (0 < resultData.Count)
    {
      if (true == resultData.ContainsKey("system_popup_type_id"))
      {
        long systemPopupTypeId = (long)resultData["system_popup_type_id"];
        string systemPopupContent = string.Empty;
        string popupUrl = string.Empty;

        if (true == resultData.ContainsKey("system_popup_content"))
          systemPopupContent = (string)resultData["system_popup_content"];

        if (true == resultData.ContainsKey("popup_url"))
          popupUrl = (string)resultData["popup_url"];

        // Only types 8 and 9 report FAILED, both carrying the popup text and URL: 8 with status 0
        // and 9 with status -1. Any other type falls through to SUCCESS with empty strings; for
        // example, type 3 with content is ignored.
        if (8 == systemPopupTypeId)
        {
          parent.SetCheckVersionCallbackResult(CylarixHubMain.CylarixAPIResult.FAILED, 0, systemPopupContent, popupUrl);
          return;
        }
        else if (9 == systemPopupTypeId)
        {
          parent.SetCheckVersionCallbackResult(CylarixHubMain.CylarixAPIResult.FAILED, -1, systemPopupContent, popupUrl);
          return;
        }
      }
    }

    parent.SetCheckVersionCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS, 0, string.Empty, string.Empty);
  }

  public void onFailedToCheckClientVersion(string msg)
  {
    // A failed version check reports the same SUCCESS with empty strings as a response with no
    // matching popup type.
    parent.SetCheckVersionCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS, 0, string.Empty, string.Empty);
  }



  public void onCheckLoginPopup(string msg)
  {
    Dictionary<string, object> responseData = Json.Deserialize(msg) as Dictionary<string, object>;
    // result must be a JSON array whose entries are all objects.
    List<object> resultData = (List<object>)responseData["result"];

    for (int i = 0; resultData.Count > i; ++i)
    {
      Dictionary<string, object> listData = (Dictionary<string, object>)resultData[i];

      // The first non-empty entry decides and ends the method: it reports FAILED whatever its
      // type, even 0 when the key is missing. Example: [{},
      // {"system_popup_type_id":6,"system_popup_content":"x","popup_url":"u"}] skips the empty
      // entry and reports FAILED, "x", "u".
      if (0 < listData.Count)
      {
        long systemPopupTypeId = 0;
        string systemPopupContent = string.Empty;
        string popupUrl = string.Empty;

        if (true == listData.ContainsKey("system_popup_type_id"))
          systemPopupTypeId = (long)listData["system_popup_type_id"];

        if (true == listData.ContainsKey("system_popup_content"))
          systemPopupContent = (string)listData["system_popup_content"];

        // popup_url is read only for type 6; for other types the URL stays empty even when the key
        // is present.
        if (6 == systemPopupTypeId)
        {
          if (true == listData.ContainsKey("popup_url"))
            popupUrl = (string)listData["popup_url"];
        }

        parent.SetCheckLoginPopupCallbackResult(CylarixHubMain.CylarixAPIResult.FAILED, 0, systemPopupContent, popupUrl);
        return;
      }
    }

    // Reached only for an empty array, or for one whose entries are all empty objects.
    parent.SetCheckLoginPopupCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS, 0, string.Empty, string.Empty);
  }

  public void onFailedToCheckLoginPopup(string msg)
  {
    // A failed check reports the same SUCCESS as a response with no popup entries.
    parent.SetCheckLoginPopupCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS, 0, string.Empty, string.Empty);
  }

  public void onCheckExternalAccountStatus(string msg)
  {
    AccountInfo externalAccountInfo = null;
    Dictionary<string, object> responseData = Json.Deserialize(msg) as Dictionary<string, object>;
    long statusCode = (long)responseData["statusCode"];
    // The step is captured now, so the account-select callbacks, which may run much later, still
    // act on the step as it was when this response arrived.
    bool isBaseExternal = (CylarixHubMain.CylarixAPIStep.ExternalStatus == parent.GetStep());

    // Only a shown settings screen has a wait panel to stop; GetWidget would make an unstarted one
    // (at the front end's check), whose WaitPanelStop throws.
    SettingWidget settingWidget = ManagerBase<WidgetManager>.Instance.IsWidgetActive("Setting Widget") ? ManagerBase<WidgetManager>.Instance.GetWidget<SettingWidget>("Setting Widget") : null;
    if(settingWidget != null)
    {
      settingWidget.WaitPanelStop();
    }

    // Only status 1000 reads result; any other code reports FAILED with that code.
    if (1000 == statusCode)
    {
      Dictionary<string, object> resultData = (Dictionary<string, object>)responseData["result"];
      string status = (string)resultData["status"];

      // Within 1000, only "none" and "guest" act. Any other status string reports nothing from
      // this method.
      if ("none".Equals(status))
      {
        // The Avatar-scene notice is shown in addition to the branch below, not instead of it.
        if (GameManager.CurrentScene == SceneType.Avatar)
        {
          string noPlayedAvatarMsg = StringUtil.GetAppUIString("AvatarMaker_Alert_NoPlayedAvatar");
          ManagerBase<WidgetManager>.Instance.SysMessagePopup(SystemMessageWidget.MessageType.Info, noPlayedAvatarMsg, 0.0f, 0.0f, null, null);
        }

        if (isBaseExternal)
        {
          // The id registered here is the one onSuccessExternalLogin stored on the Account, passed
          // with false.
          parent.RegisterExternalAccount(GameManager.Account.ExternalID, false);
        }
        else
        {
          // SceneType is tested as a bit flag. Outside any Town scene the Facebook session is
          // logged out and SUCCESS is reported; in Town the current Facebook user id is registered
          // with false instead.
          if((GameManager.CurrentScene & SceneType.Town) == 0)
          {
            FacebookHelper.FBLogout();
            parent.SetCheckExternalCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS, (int)statusCode, string.Empty);
          }
          else
          {
            parent.RegisterFacebookAccount(FacebookHelper.GetUserId().ToString(), false);
          }
        }
      }
      else if ("guest".Equals(status))
      {
        // user_id, nick_name and level are required in the guest case; access_time is optional and
        // defaults to 0.
        string userId = (string)resultData["user_id"];
        string nickName = (string)resultData["nick_name"];
        long level = (long)resultData["level"];
        long accessTime = 0;

        if (true == resultData.ContainsKey("access_time"))
          accessTime = (long)resultData["access_time"];

        // user_id must parse as a long. When it matches the signed-in account there is nothing to
        // choose, so SUCCESS is reported, with the Avatar notice when in that scene.
        if (GameManager.Account.UserID == long.Parse(userId))
        {
          if (GameManager.CurrentScene == SceneType.Avatar)
          {
            string noPlayedAvatarMsg = StringUtil.GetAppUIString("AvatarMaker_Alert_NoPlayedAvatar");
            ManagerBase<WidgetManager>.Instance.SysMessagePopup(SystemMessageWidget.MessageType.Info, noPlayedAvatarMsg, 0.0f, 0.0f, null, null);
          }

          parent.SetCheckExternalCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS, (int)statusCode, string.Empty);
        }
        else
        {
          // A different id builds an AccountInfo for the other account and hands the choice to the
          // account select widget. The result is reported only when the widget runs one of the two
          // callbacks.
          externalAccountInfo = new AccountInfo();
          externalAccountInfo.UserID = long.Parse(userId);
          externalAccountInfo.Nickname = nickName;
          externalAccountInfo.Level = (int)level;
          externalAccountInfo.LastAccessTime = accessTime;

          AccountSelectWidget accountSelect = ManagerBase<WidgetManager>.Instance.ShowWidget("Account Select Widget") as AccountSelectWidget;
          accountSelect.SetAccountData(externalAccountInfo, isBaseExternal,
              () =>
              {
                // The first callback reports SUCCESS, then signs out of the service that matches
                // the captured step.
                parent.SetCheckExternalCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS, (int)statusCode, string.Empty);

                if(isBaseExternal)
                {
                  parent.GooglePlayGamesSignOut();
                }
                else
                {
                  FacebookHelper.FBLogout();
                }
              },
              () =>
              {
                if(isBaseExternal)
                {
                  // The second callback registers the account instead, passing true only when the
                  // signed-in account's Level is 0.
                  parent.RegisterExternalAccount(GameManager.Account.ExternalID, GameManager.Account.Level == 0 ? true : false);
                }
                else
                {
                  parent.RegisterFacebookAccount(FacebookHelper.GetUserId().ToString(), GameManager.Account.Level == 0 ? true : false);
                }
              });
        }
      }
    }
    else
    {
      parent.SetCheckExternalCallbackResult(CylarixHubMain.CylarixAPIResult.FAILED, (int)statusCode, string.Empty);
    }
  }

  public void onRegisterExternalAccount(String msg)
  {
    Dictionary<string, object> responseData = Json.Deserialize(msg) as Dictionary<string, object>;
    long statusCode = (long)responseData["statusCode"];

    // 1000 and 5410 both report SUCCESS, and any other code reports FAILED with that code. Only
    // 5410 reads result, as a string user id, and keeps its status; for example,
    // {"statusCode":5410,"result":"12"} reports SUCCESS, "12", 5410. In this call the id comes
    // before the status.
    if( statusCode == 1000 )
    {
      parent.SetRegistExternalCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS , string.Empty , 0, string.Empty);
    }
    else if(statusCode == 5410)
    {
      string userID = (string)responseData["result"];

      parent.SetRegistExternalCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS , userID, (int)statusCode, string.Empty);
    }
    else
    {
      parent.SetRegistExternalCallbackResult(CylarixHubMain.CylarixAPIResult.FAILED , string.Empty , (int)statusCode, string.Empty);
    }
  }

  public void onSuccessExternalLogin(string externalId)
  {
    // Stored before branching, so RegisterExternalAccount in onCheckExternalAccountStatus can read
    // this id from the Account.
    GameManager.Account.ExternalID = externalId;
    
    // Only a non-empty id during the ExternalLogin step goes on to the base-account check, and
    // then no login result is reported here. Otherwise SUCCESS is reported with the id, even when
    // it is empty.
    if (false == string.IsNullOrEmpty(externalId) && CylarixHubMain.CylarixAPIStep.ExternalLogin == parent.GetStep())
    {
      CylarixHubMain.Instance.CheckExternalBaseAccount();
    }
    else
    {
      parent.SetExternalLoginCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS, externalId, 0, string.Empty);
    }

    // In a Town scene the HUD is marked dirty and the settings widget's external account button is
    // refreshed.
    if(true == GameManager.IsTownScene())
    {
      MainHUDWidget.SetDirtyView();

      SettingWidget settingWidget = ManagerBase<WidgetManager>.Instance.GetWidget<SettingWidget>("Setting Widget");
      if (settingWidget != null)
      {
        settingWidget.UpdateExternalAccountButton();
      }
    }
  }

  public void onFailedExternalLogin(string msg)
  {
    // Failure reports SUCCESS with an empty id, the same result a success callback gives outside
    // the ExternalLogin step.
    parent.SetExternalLoginCallbackResult(CylarixHubMain.CylarixAPIResult.SUCCESS, string.Empty, 0, string.Empty);
  }
}
