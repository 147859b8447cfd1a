// Stand-in for the platform and sign-in hub SDK (CylarixHubPlugin, CylarixAPIInterface, CylarixAPICallbackMgr,
// CylarixResultCode): no hub service is reached. Every request answers at once, through the listener the game
// pushed, the way the hub's JSON callbacks do:
// - sign-in (Login, LoginWithShardId, ExternalLogin) succeeds with a guest account whose user id comes from the
//   environment setting CYLARIX_HUB_USER_ID, or else from a stable local id kept in the file
//   "cylarix_hub_guest_id" under Application.persistentDataPath (made once, removed by UnRegister);
// - version check, login notice, country list and shard id answer success with nothing to show;
// - Google Play Games: with no file "cylarix_hub_google_account" under Application.persistentDataPath the
//   sign-in is not available; that file holds the device's Google account id, and after it, once linked, the
//   user id of the game account linked to it (the hub's record, the id as the game shows it). Its status check names that account (or
//   none), registering links it to the guest account, sign-out signs out;
// - the store link is the hub's link for the game initialized (its game code and store), under the hub's address;
// - dialogs and toasts are written to the log; a yes/no dialog answers "no";
// - push switches and the language keep the value that was set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

public static class CylarixResultCode
{
    // Compared with the game's own result codes, whose success value is 0.
    public const int SUCCESS = 0;
}

/// <summary>The hub's callbacks, each carrying the hub's JSON reply as a string.</summary>
public interface CylarixAPIInterface
{
    void onInitialize(string msg);
    void onLogin(string msg);
    void onFailedToLogin(string msg);
    void onUnRegister(string msg);
    void onModifyNickName(string msg);
    void onStoreLinkUrl(string msg);
    void onFailedToStoreLinkUrl(string msg);
    void onGetCountryList(string msg);
    void onSetShardId(string msg);
    void onCheckClientVersion(string msg);
    void onCheckLoginPopup(string msg);
    void onCheckExternalAccountStatus(string msg);
    void onRegisterExternalAccount(string msg);
    void onFailedExternalLogin(string msg);
    void onSuccessExternalLogin(string externalId);
}

public class CylarixAPICallbackMgr
{
    private static readonly CylarixAPICallbackMgr instance = new CylarixAPICallbackMgr();
    private readonly List<CylarixAPIInterface> listeners = new List<CylarixAPIInterface>();

    public static CylarixAPICallbackMgr Instance
    {
        get { return instance; }
    }

    public void PushListener(CylarixAPIInterface listener)
    {
        listeners.Add(listener);
    }

    /// <summary>The listener pushed last receives the callbacks; nothing happens while none is pushed.</summary>
    internal void Answer(Action<CylarixAPIInterface> callback)
    {
        if (listeners.Count > 0)
        {
            callback(listeners[listeners.Count - 1]);
        }
    }
}

public static class CylarixHubPlugin
{
    public const string UserIdSetting = "CYLARIX_HUB_USER_ID";
    private const string GuestIdFile = "cylarix_hub_guest_id";
    private const string GoogleAccountFile = "cylarix_hub_google_account";
    private const int StatusSuccess = 1000;
    private const int StatusNotAvailable = -1;

    private static string hubUrl;
    private static string hubStatUrl;
    private static string hubLanguage;
    private static string hubGameCode;
    private static string hubStore;
    private static string shardId;
    private static string nickName = string.Empty;
    private static int level;
    private static bool googleSignedIn;
    private static bool pushOn = true;
    private static readonly Dictionary<int, bool> groupPush = new Dictionary<int, bool>();

    public static void SetDebugMode(bool debug)
    {
    }

    public static void SetHubUrl(string url)
    {
        hubUrl = url;
    }

    public static void SetHubStatUrl(string url)
    {
        hubStatUrl = url;
    }

    public static void SetSystemPopupListener()
    {
    }

    public static void Initialize(string gameCode, string gameSecret, string store, bool flagA, string appVersion, bool flagB)
    {
        hubGameCode = gameCode;
        hubStore = store;
        Answer(l => l.onInitialize(Reply(StatusSuccess, new JsonObject())));
    }

    public static void CylarixStartSession()
    {
    }

    public static void CylarixStopSession()
    {
    }

    public static void GooglePlayOnStart()
    {
    }

    public static void GooglePlayOnDestroy()
    {
    }

    public static void GooglePlayGameSignOut()
    {
        googleSignedIn = false;
    }

    public static bool IsConnectGooglePlayGames()
    {
        return false;
    }

    public static bool IsLoginBasicExternalAccount()
    {
        return googleSignedIn;
    }

    public static void Login()
    {
        AnswerLogin();
    }

    public static void Login(string testerCode)
    {
        AnswerLogin();
    }

    public static void LoginWithShardId()
    {
        AnswerLogin();
    }

    public static void ExternalLogin(string type, string externalId)
    {
        AnswerLogin();
    }

    /// <summary>Google Play Games sign-in: the device's Google account, if it has one.</summary>
    public static void LoginBasicExternalAccount(int retry)
    {
        string[] google = GoogleAccount();
        if (google == null)
        {
            Answer(l => l.onFailedExternalLogin(Reply(StatusNotAvailable, "not available")));
            return;
        }
        googleSignedIn = true;
        Answer(l => l.onSuccessExternalLogin(google[0]));
    }

    /// <summary>The game account linked to the Google account: "none", or it as a "guest" record.</summary>
    public static void CheckExternalAccountStatus(string id, string type)
    {
        string[] google = GoogleAccount();
        if (google == null || google[0] != id)
        {
            Answer(l => l.onCheckExternalAccountStatus(Reply(StatusNotAvailable, "not available")));
            return;
        }
        JsonObject result = new JsonObject { ["status"] = "none" };
        if (google.Length > 1)
        {
            result = new JsonObject { ["status"] = "guest", ["user_id"] = google[1], ["nick_name"] = "Linked", ["level"] = 12, ["access_time"] = 0 };
        }
        Answer(l => l.onCheckExternalAccountStatus(Reply(StatusSuccess, result)));
    }

    /// <summary>
    /// Links the Google account to the guest account; one already linked to another account makes
    /// that account the guest account of this device (status 5410 with its user id).
    /// </summary>
    public static void RegisterExternalAccount(string id, string type, bool isUnregister)
    {
        string[] google = GoogleAccount();
        if (google == null || google[0] != id)
        {
            Answer(l => l.onRegisterExternalAccount(Reply(StatusNotAvailable, "not available")));
            return;
        }
        string guest = AccountUserId(GuestUserId()).ToString(CultureInfo.InvariantCulture);
        if (google.Length > 1 && google[1] != guest)
        {
            File.WriteAllText(GuestIdPath(), (long.Parse(google[1], CultureInfo.InvariantCulture) / 10000).ToString(CultureInfo.InvariantCulture));
            Answer(l => l.onRegisterExternalAccount(Reply(5410, google[1])));
            return;
        }
        File.WriteAllText(Path.Combine(Application.persistentDataPath, GoogleAccountFile), google[0] + " " + guest);
        Answer(l => l.onRegisterExternalAccount(Reply(StatusSuccess, new JsonObject())));
    }

    /// <summary>
    /// The hub's records name an account by its sign-in id raised to 15 digits, with the shard
    /// number (0) after it: the user id the game shows.
    /// </summary>
    private static long AccountUserId(long signInId)
    {
        return (signInId < 100000000000000 ? signInId + 100000000000000 : signInId) * 10000;
    }

    /// <summary>The device's Google account id and, once linked, the user id linked to it; null without one.</summary>
    private static string[] GoogleAccount()
    {
        string path = Path.Combine(Application.persistentDataPath, GoogleAccountFile);
        string[] account = File.Exists(path) ? File.ReadAllText(path).Split((char[])null, StringSplitOptions.RemoveEmptyEntries) : new string[0];
        return account.Length > 0 ? account : null;
    }

    /// <summary>Removes the local guest account; the next sign-in makes a new one (a set id stays).</summary>
    public static void UnRegister()
    {
        string path = GuestIdPath();
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        nickName = string.Empty;
        level = 0;
        Answer(l => l.onUnRegister(Reply(StatusSuccess, new JsonObject())));
    }

    public static void ModifyNickName(string name, int newLevel)
    {
        nickName = name ?? string.Empty;
        level = newLevel;
        Answer(l => l.onModifyNickName(Reply(StatusSuccess, new JsonObject())));
    }

    public static void CheckClientVersion()
    {
        Answer(l => l.onCheckClientVersion(Reply(StatusSuccess, new JsonObject())));
    }

    public static void CheckLoginPopup()
    {
        Answer(l => l.onCheckLoginPopup(Reply(StatusSuccess, new JsonArray())));
    }

    /// <summary>Only the device country is known; there is no SIM (mcc) and no hub to look up the address.</summary>
    public static void GetCountryList()
    {
        JsonObject result = new JsonObject { ["device_country"] = GetCountry() };
        Answer(l => l.onGetCountryList(Reply(StatusSuccess, result)));
    }

    public static void SetShardId(string id)
    {
        shardId = id;
        Answer(l => l.onSetShardId(Reply(StatusSuccess, new JsonObject())));
    }

    /// <summary>The hub's store link of the game initialized.</summary>
    public static void StoreLinkUrl(object referrer, object listener)
    {
        JsonObject result = new JsonObject { ["down_url"] = hubUrl + "/store?game=" + Uri.EscapeDataString(hubGameCode ?? string.Empty) + "&store=" + Uri.EscapeDataString(hubStore ?? string.Empty) };
        Answer(l => l.onStoreLinkUrl(Reply(StatusSuccess, result)));
    }

    public static void ShowEventPopupPage(bool showBottom)
    {
    }

    public static void OpenRefreshTimeline()
    {
    }

    public static void GetTimelineList()
    {
    }

    public static void UserLog(string name, string value1, string value2, string value3)
    {
    }

    public static void ShowDialog(string title, string message)
    {
        Debug.Log("[hub dialog] " + title + ": " + message);
    }

    public static void ShowToast(string message, bool longTime)
    {
        Debug.Log("[hub toast] " + message);
    }

    /// <summary>Nothing is shown and nobody answers: the dialog answers "no".</summary>
    public static void ShowYesNoDialog(string title, string message, Action<bool> onResult)
    {
        Debug.Log("[hub dialog] " + title + ": " + message + " (answered no)");
        if (onResult != null)
        {
            onResult(false);
        }
    }

    public static bool IsPushOnOff()
    {
        return pushOn;
    }

    public static void SetPushOnOff(bool on)
    {
        pushOn = on;
    }

    public static bool GetGroupPushOnOff(int groupId)
    {
        bool on;
        return groupPush.TryGetValue(groupId, out on) ? on : true;
    }

    public static void SetGroupPushOnOff(int groupId, bool on)
    {
        groupPush[groupId] = on;
    }

    public static void SetLanguage(string language)
    {
        hubLanguage = language;
    }

    /// <summary>The device language, e.g. "en-US", from the host's culture.</summary>
    public static string GetLanguage()
    {
        string name = CultureInfo.CurrentUICulture.Name;
        return string.IsNullOrEmpty(name) ? "en-US" : name;
    }

    /// <summary>The device country, e.g. "US", from the host's culture.</summary>
    public static string GetCountry()
    {
        try
        {
            string name = CultureInfo.CurrentCulture.Name;
            if (!string.IsNullOrEmpty(name))
            {
                return new RegionInfo(name).TwoLetterISORegionName;
            }
        }
        catch (ArgumentException)
        {
        }
        return "US";
    }

    private static void AnswerLogin()
    {
        JsonObject result = new JsonObject
        {
            ["user_id"] = GuestUserId().ToString(CultureInfo.InvariantCulture),
            ["shard_id"] = 0,
            ["nick_name"] = nickName,
            ["level"] = level,
        };
        Answer(l => l.onLogin(Reply(StatusSuccess, result)));
    }

    /// <summary>The setting's id when set, else the local id kept in a file (made on first use).</summary>
    private static long GuestUserId()
    {
        long id;
        string setting = Environment.GetEnvironmentVariable(UserIdSetting);
        if (!string.IsNullOrEmpty(setting) && long.TryParse(setting, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
        {
            return id;
        }

        string path = GuestIdPath();
        if (File.Exists(path) && long.TryParse(File.ReadAllText(path).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
        {
            return id;
        }

        id = System.Random.Shared.NextInt64(1, 100000000000000);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, id.ToString(CultureInfo.InvariantCulture));
        return id;
    }

    private static string GuestIdPath()
    {
        return Path.Combine(Application.persistentDataPath, GuestIdFile);
    }

    private static string Reply(int statusCode, JsonNode result)
    {
        JsonObject reply = new JsonObject { ["statusCode"] = statusCode, ["result"] = result };
        return reply.ToJsonString();
    }

    private static void Answer(Action<CylarixAPIInterface> callback)
    {
        CylarixAPICallbackMgr.Instance.Answer(callback);
    }
}
