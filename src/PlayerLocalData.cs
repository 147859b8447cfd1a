/*
 * Wraps Unity's PlayerPrefs in typed getters and setters whose keys are the names of the Key enum
 * members, with a few extra keys formed by appending an id or asset bundle name to such a name.
 * Int, float and bool go to PlayerPrefs' native types; long and DateTime ticks are stored as
 * decimal strings, vectors as comma-joined invariant-culture text, and lists as base64-encoded
 * XML. Timestamps read through GetTimeData or written through SetData are cached in memory.
 * DeleteUserData removes a chosen set of keys, the event-confirm keys tracked in a stored list,
 * and keys named by LocalPush blueprint records; Save flushes everything to disk.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;
using System.Text;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;

public class PlayerLocalData
{
    /// <summary>
    /// Each member's ToString() name is the PlayerPrefs key, so renaming a member leaves values
    /// stored under the old name unreachable; its integer value is the index into the in-memory
    /// timestamp cache.
    /// </summary>
    public enum Key
    {
        ABHash, // string
        Dev_EntryMetaUrl, // string
        Dev_ExternalID, // string

        Timestamp_SnapshotLog,
        Timestamp_LevelUp,
        Timestamp_Tree,
        Timestamp_FieldDeco,
        Timestamp_ShopUpdate,
        Timestamp_MailBoxMenuOpen,
        Timestamp_DwellerMission,
        Timestamp_DwellerAction,
        Timestamp_NewDweller,
        Timestamp_FameComment,
        Timestamp_NewRandomTicket,
        Timestamp_RandomMenuOpen,
        Timestamp_EventConfirm,

        AvatarLoc_InMyTown,
        AvatarLoc_BuildingType,
        AvatarLoc_BuildingID,
        AvatarLoc_Position,
        AvatarLoc_Angle,

        List_NewCostume,
        List_NewBodyCloth,
        List_NewHeadAcc,
        List_NewBodyAcc,
        List_EquipmentBoost,

        Setting_Quality,
        Setting_Music,
        Setting_FXSound,
        Setting_AllPush,
        Setting_Locale,
        Setting_DiaDoubleTouch,
        Setting_ShowPosyRain,
        Setting_OnlyDayTime,
        Setting_AsyncLoading,
        Setting_ScreenResolutionMode,
        Setting_ScreenWidth,
        Setting_KeepAlive,

        ChatLastLog_Global,
        ChatLastLog_Town,
        ChatLastLog_Guild,

        TesterCode,
        TesterCodeHistory,

        Setting_Notification,

        Chance_BarnCount,
        Chance_SiloCount,
        Chance_SiteCount,
        Chance_HouseCount,

        Get_BlockTicket_First,

        EventPopup_Time,
        Chance_FacilityCount
    }

    /// <summary>
    /// Timestamp cache indexed by (int)Key, filled by SetData(Key, DateTime) and GetTimeData and
    /// emptied only by DeleteUserData; values stay cached even if the PlayerPrefs entry is later
    /// changed or deleted by other methods.
    /// </summary>
    private Dictionary<int, DateTime> timeValues = new Dictionary<int, DateTime>();

    public PlayerLocalData()
    {
    }

    public bool Contains(Key key)
    {
        return PlayerPrefs.HasKey(key.ToString());
    }

    #region Get general data

    public int GetData(Key key, int defaultValue)
    {
        string keyStr = key.ToString();
        if (PlayerPrefs.HasKey(keyStr))
            return PlayerPrefs.GetInt(keyStr);

        return defaultValue;
    }

    /// <summary>
    /// PlayerPrefs has no 64-bit integer type, so the value is kept as text; a missing key or text
    /// that does not parse as a long, such as an empty string, yields defaultValue.
    /// </summary>
    public long GetData(Key key, long defaultValue)
    {
        string keyStr = key.ToString();
        long value;
        if (PlayerPrefs.HasKey(keyStr) && long.TryParse(PlayerPrefs.GetString(keyStr), out value))
            return value;

        return defaultValue;
    }

    public float GetData(Key key, float defaultValue)
    {
        string keyStr = key.ToString();
        if (PlayerPrefs.HasKey(keyStr))
            return PlayerPrefs.GetFloat(keyStr);

        return defaultValue;
    }

    public bool GetData(Key key, bool defaultValue)
    {
        string keyStr = key.ToString();
        // Any positive stored int reads as true, zero or negative as false; SetData writes 1 or 0.
        if (PlayerPrefs.HasKey(keyStr))
            return PlayerPrefs.GetInt(keyStr) > 0 ? true : false;
        return defaultValue;
    }

    public string GetData(Key key, string defaultValue)
    {
        string keyStr = key.ToString();
        if (PlayerPrefs.HasKey(keyStr))
            return PlayerPrefs.GetString(keyStr);

        return defaultValue;
    }

    public Vector3 GetData(Key key, Vector3 defaultValue)
    {
        string keyStr = key.ToString();
        if (PlayerPrefs.HasKey(keyStr))
        {
            // Text such as "1.5,2,-3" written by SetData(Key, Vector3) is converted through
            // Convert.ChangeType with the invariant culture; there is no try/catch here, so a
            // conversion exception reaches the caller.
            QuavaRix.Vector3f result = (QuavaRix.Vector3f)(Convert.ChangeType(new QuavaRix.ConvertibleString(PlayerPrefs.GetString(keyStr)), typeof(QuavaRix.Vector3f), CultureInfo.InvariantCulture));
            return new Vector3(result.X, result.Y, result.Z);
        }

        return defaultValue;
    }

    public Vector2 GetData(Key key, Vector2 defaultValue)
    {
        string keyStr = key.ToString();
        // Unlike the Vector3 overload, any exception during conversion is swallowed and
        // defaultValue is returned.
        try
        {
            if (PlayerPrefs.HasKey(keyStr))
            {
                QuavaRix.Vector2f result = (QuavaRix.Vector2f)(Convert.ChangeType(new QuavaRix.ConvertibleString(PlayerPrefs.GetString(keyStr)), typeof(QuavaRix.Vector2f), CultureInfo.InvariantCulture));
                return new Vector2(result.X, result.Y);
            }
        }
        catch (Exception)
        {
        }

        return defaultValue;
    }

    /// <summary>
    /// A missing key reads as an empty string and returns null, while stored text that fails to
    /// decode returns an empty list, so callers can tell "never stored" apart from "unreadable".
    /// </summary>
    public List<T> GetListData<T>(Key key)
    {
        string rawValue = PlayerPrefs.GetString(key.ToString());

        if (string.IsNullOrEmpty(rawValue))
            return null;

        List<T> list = new List<T>();
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<T>));
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(rawValue));
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are rejected and no resolver is set, so the stored XML is parsed without DTD
            // processing or outside lookups.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(ms, settings))
            {
                // The list is replaced only when deserialization succeeds; bad base64 or bad XML
                // leaves the empty list created above.
                list = (List<T>)serializer.Deserialize(reader);
            }
        }
        catch (Exception)
        {
        }

        return list;
    }
    #endregion
    #region Delete Functions

    public void DeleteData(Key key)
    {
        PlayerPrefs.DeleteKey(key.ToString());
    }
    #endregion
    #region Set general data

    public void SetData(Key key, int value)
    {
        PlayerPrefs.SetInt(key.ToString(), value);
    }

    public void SetData(Key key, long value)
    {
        PlayerPrefs.SetString(key.ToString(), value.ToString());
    }

    public void SetData(Key key, float value)
    {
        PlayerPrefs.SetFloat(key.ToString(), value);
    }

    public void SetData(Key key, bool value)
    {
        PlayerPrefs.SetInt(key.ToString(), value ? 1 : 0);
    }

    public void SetData(Key key, string value)
    {
        PlayerPrefs.SetString(key.ToString(), value);
    }

    public void SetData(Key key, Vector3 value)
    {
        // Invariant culture keeps '.' as the decimal mark, so the commas only separate components:
        // (1.5, 2, -3) becomes "1.5,2,-3".
        PlayerPrefs.SetString(key.ToString(), string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", value.x, value.y, value.z));
    }

    public void SetData(Key key, Vector2 value)
    {
        PlayerPrefs.SetString(key.ToString(), string.Format(CultureInfo.InvariantCulture, "{0},{1}", value.x, value.y));
    }

    /// <summary>
    /// Writes the cache as well as PlayerPrefs, so GetTimeData returns this exact value without
    /// parsing; only Ticks are stored, so a value read back after a restart comes back with
    /// DateTimeKind.Unspecified.
    /// </summary>
    public void SetData(Key key, DateTime now)
    {
        timeValues[(int)key] = now;
        PlayerPrefs.SetString(key.ToString(), now.Ticks.ToString());
    }

    /// <summary>
    /// XML output is base64-encoded so it fits in a PlayerPrefs string; GetListData reverses both
    /// steps.
    /// </summary>
    public void SetListData<T>(Key key, List<T> typeList)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<T>));
        MemoryStream ms = new MemoryStream();
        serializer.Serialize(ms, typeList);
        PlayerPrefs.SetString(key.ToString(), Convert.ToBase64String(ms.ToArray()));
    }

    /// <summary>
    /// Looks in the cache first, then parses the stored ticks; a missing or unparseable value is
    /// cached as DateTime.MinValue, so this instance does not read PlayerPrefs again for that key.
    /// </summary>
    public DateTime GetTimeData(Key key)
    {
        DateTime result;
        if (this.timeValues.TryGetValue((int)key, out result))
        {
            return result;
        }
        string keyStr = key.ToString();
        string rawData = PlayerPrefs.GetString(keyStr);
        if (!(string.IsNullOrEmpty(rawData)))
        {
            long ticks = 0L;
            if (long.TryParse(rawData, out ticks))
            {
                result = new DateTime(ticks);
                this.timeValues[(int)key] = result;
                return result;
            }
            // Text that is not a tick count is removed, so the next session also starts from
            // MinValue for this key.
            PlayerPrefs.DeleteKey(keyStr);
        }
        result = DateTime.MinValue;
        this.timeValues[(int)key] = result;
        return result;
    }

    #endregion
    #region For asset bundles in StreamingAssets
    /// <summary>
    /// Same positive-means-true rule as the Key overload, for string keys that are not Key members.
    /// </summary>
    public bool GetData(string keyStr, bool defaultValue)
    {
        if (PlayerPrefs.HasKey(keyStr))
            return PlayerPrefs.GetInt(keyStr) > 0 ? true : false;
        return defaultValue;
    }

    public void SetData(string keyStr, bool value)
    {
        PlayerPrefs.SetInt(keyStr, value ? 1 : 0);
    }
    #endregion
    #region Save
    /// <summary>
    /// PlayerPrefs writes are held in memory until this call or until the application quits
    /// normally.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.Save();
    }
    #endregion

    /// <summary>
    /// Clears the cache first so GetTimeData cannot return timestamps for keys deleted below. Only
    /// the keys named here are removed; for example ABHash-prefixed hashes, TesterCode and per-id
    /// shop update keys remain.
    /// </summary>
    public void DeleteUserData()
    {
        timeValues.Clear();

        PlayerPrefs.DeleteKey(Key.Timestamp_LevelUp.ToString());
        PlayerPrefs.DeleteKey(Key.Timestamp_Tree.ToString());
        PlayerPrefs.DeleteKey(Key.Timestamp_FieldDeco.ToString());
        PlayerPrefs.DeleteKey(Key.Timestamp_ShopUpdate.ToString());
        PlayerPrefs.DeleteKey(Key.Timestamp_MailBoxMenuOpen.ToString());

        PlayerPrefs.DeleteKey(Key.AvatarLoc_InMyTown.ToString());
        PlayerPrefs.DeleteKey(Key.AvatarLoc_BuildingType.ToString());
        PlayerPrefs.DeleteKey(Key.AvatarLoc_BuildingID.ToString());
        PlayerPrefs.DeleteKey(Key.AvatarLoc_Position.ToString());
        PlayerPrefs.DeleteKey(Key.AvatarLoc_Angle.ToString());

        PlayerPrefs.DeleteKey(Key.List_NewCostume.ToString());
        PlayerPrefs.DeleteKey(Key.List_NewBodyCloth.ToString());
        PlayerPrefs.DeleteKey(Key.List_NewHeadAcc.ToString());
        PlayerPrefs.DeleteKey(Key.List_NewBodyAcc.ToString());

        PlayerPrefs.DeleteKey(Key.Setting_Quality.ToString());
        PlayerPrefs.DeleteKey(Key.Setting_Music.ToString());
        PlayerPrefs.DeleteKey(Key.Setting_FXSound.ToString());
        PlayerPrefs.DeleteKey(Key.Setting_AllPush.ToString());
        PlayerPrefs.DeleteKey(Key.Setting_Locale.ToString());
        PlayerPrefs.DeleteKey(Key.Setting_DiaDoubleTouch.ToString());
        PlayerPrefs.DeleteKey(Key.Setting_ShowPosyRain.ToString());
        PlayerPrefs.DeleteKey(Key.Setting_OnlyDayTime.ToString());
        PlayerPrefs.DeleteKey(Key.Setting_AsyncLoading.ToString());
        PlayerPrefs.DeleteKey(Key.Setting_ScreenResolutionMode.ToString());
        PlayerPrefs.DeleteKey(Key.Setting_ScreenWidth.ToString());
        PlayerPrefs.DeleteKey(Key.Setting_KeepAlive.ToString());

        PlayerPrefs.DeleteKey(Key.ChatLastLog_Global.ToString());
        PlayerPrefs.DeleteKey(Key.ChatLastLog_Town.ToString());
        PlayerPrefs.DeleteKey(Key.ChatLastLog_Guild.ToString());

        PlayerPrefs.DeleteKey(Key.Setting_Notification.ToString());

        PlayerPrefs.DeleteKey(Key.Chance_BarnCount.ToString());
        PlayerPrefs.DeleteKey(Key.Chance_HouseCount.ToString());
        PlayerPrefs.DeleteKey(Key.Chance_SiloCount.ToString());
        PlayerPrefs.DeleteKey(Key.Chance_SiteCount.ToString());

        PlayerPrefs.DeleteKey(Key.EventPopup_Time.ToString());

        PlayerPrefs.DeleteKey(Key.Timestamp_FameComment.ToString());

        PlayerPrefs.DeleteKey(Key.Chance_FacilityCount.ToString());

        // Must run before the Timestamp_EventConfirm list is gone, because that list is the only
        // record of which per-id event keys exist.
        DeleteEventConfirm();

        // LocalPush keys are named by blueprint record Name values, so they can be found only when
        // the blueprint tables are loaded; otherwise those keys are left in place.
        if (BlueprintStorage.Instance.IsLoaded())
        {
            foreach (KeyValuePair<int, Blueprint.LocalPush> kv in BlueprintStorage.Instance.Tables.LocalPush.Records)
            {
                DeleteDataByStr(kv.Value.Name);
            }
        }
    }

    public void DeleteDataByStr(string keyStr)
    {
        PlayerPrefs.DeleteKey(keyStr);
    }

    #region AssetBundle Hash related functions
    public void SetAssetBundleHash(string abName, string hash)
    {
        // The key is the ABHash name, an underscore, and the bundle name, e.g. "fx" gives
        // "ABHash_fx"; the getter returns an empty string when none is stored.
        string keyStr = Key.ABHash.ToString() + "_" + abName;
        PlayerPrefs.SetString(keyStr, hash);
    }

    public string GetAssetBundleHash(string abName)
    {
        string keyStr = Key.ABHash.ToString() + "_" + abName;
        return PlayerPrefs.GetString(keyStr, string.Empty);
    }
    #endregion

    #region Shop Update Time related functions

    public void SetShopUpdateTime(string id, DateTime time)
    {
        // The id is appended with no separator, e.g. id "3" gives "Timestamp_ShopUpdate3". The
        // time is written as current-culture text and read back with DateTime.Parse, so both must
        // run under the same culture.
        string keyStr = Key.Timestamp_ShopUpdate.ToString() + id;
        PlayerPrefs.SetString(keyStr, time.ToString());
    }

    public DateTime GetShopUpdateTime(string id)
    {
        string keyStr = Key.Timestamp_ShopUpdate.ToString() + id;
        // A missing key falls back to MinValue's text, which parses to MinValue and goes to the
        // delete path below; text that DateTime.Parse cannot read throws to the caller.
        string rawData = PlayerPrefs.GetString(keyStr, DateTime.MinValue.ToString());
        if (string.IsNullOrEmpty(rawData))
            return DateTime.MinValue;

        DateTime now = DateTime.Parse(rawData);
        if (now != DateTime.MinValue)
            return now;

        // A stored MinValue counts as "no time", so the entry is removed and MinValue returned.
        PlayerPrefs.DeleteKey(Key.Timestamp_ShopUpdate.ToString() + id);
        return DateTime.MinValue;
    }
    #endregion
    #region New prop count please
    /// <summary>
    /// Writes each count as an int under its key name; timestamps are not touched.
    /// </summary>
    public void SetNewProp(Dictionary<Key, int> newProps)
    {
        foreach (KeyValuePair<Key, int> kv in newProps)
        {
            string keyStr = kv.Key.ToString();
            PlayerPrefs.SetInt(keyStr, kv.Value);
        }
    }

    /// <summary>
    /// Returns 0 when the key's timestamp is later than the level-up timestamp, otherwise the
    /// stored int (0 when absent). A timestamp never set reads as MinValue, which is never later,
    /// so the stored count is returned.
    /// </summary>
    public int GetNewPropCount(Key key)
    {
        DateTime openTime = GetTimeData(key);
        if (openTime > GetTimeData(Key.Timestamp_LevelUp))
            return 0;

        return PlayerPrefs.GetInt(key.ToString());
    }
    #endregion

    #region Event Confirm Time related functions
    /// <summary>
    /// Reads the list of full key names recorded by SetEventConfirmTime through DataManager's local
    /// data, deletes each of those keys, then deletes the list itself.
    /// </summary>
    private void DeleteEventConfirm()
    {
        List<string> keys = DataManager.Instance.GetLocal().GetListData<string>(Key.Timestamp_EventConfirm);
        if (keys != null)
        {
            foreach (string key in keys)
            {
                PlayerPrefs.DeleteKey(key);
            }
        }

        DeleteData(Key.Timestamp_EventConfirm);
    }

    /// <summary>
    /// Besides storing the time, records the full key in the tracked list so DeleteEventConfirm can
    /// remove it later; the list is rewritten only when the key is new, so an id appears at most
    /// once.
    /// </summary>
    public void SetEventConfirmTime(string id, DateTime time)
    {
        string keyStr = Key.Timestamp_EventConfirm.ToString() + id;
        PlayerPrefs.SetString(keyStr, time.ToString());

        List<string> listTemp = DataManager.Instance.GetLocal().GetListData<string>(Key.Timestamp_EventConfirm);
        if (listTemp == null)
            listTemp = new List<string>();

        if (!listTemp.Contains(Key.Timestamp_EventConfirm.ToString() + id))
        {
            listTemp.Add(Key.Timestamp_EventConfirm.ToString() + id);
            DataManager.Instance.GetLocal().SetListData(Key.Timestamp_EventConfirm, listTemp);
        }
    }

    /// <summary>
    /// Same lookup rules as GetShopUpdateTime, under the Timestamp_EventConfirm prefix.
    /// </summary>
    public DateTime GetEventConfirmTime(string id)
    {
        string keyStr = Key.Timestamp_EventConfirm.ToString() + id;
        string rawData = PlayerPrefs.GetString(keyStr, DateTime.MinValue.ToString());
        if (string.IsNullOrEmpty(rawData))
            return DateTime.MinValue;

        DateTime now = DateTime.Parse(rawData);
        if (now != DateTime.MinValue)
            return now;

        PlayerPrefs.DeleteKey(Key.Timestamp_EventConfirm.ToString() + id);
        return DateTime.MinValue;
    }
    #endregion
}
