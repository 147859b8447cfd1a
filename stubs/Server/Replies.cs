// Stand-in for the game's servers' logic: what the stand-in server answers. The login path gets
// its real replies (the entry call names the DS, the DS account auth names the town from
// town.json, the DS booking names the TS, the TS auth gives the server time, the town visit gives
// the avatar and the town read from town.json); any other request FooReq gets a new FooAck with
// Result set to its enum's value 0 (the success member) when it has one. The one thing kept is a
// registration: with TownId 0 in town.json (a new player, sent to make an avatar), an
// AvatarRegisterReq gives the account town 1 until the server stops. town.json's avatar and town
// are read again at each town visit, so edits show at the next login.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using QuavaRix;

public static class Replies
{
    private static readonly JsonDocumentOptions JsonOptions = new JsonDocumentOptions
    {
        CommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
    };

    private static readonly Dictionary<int, Type> requestTypes = new Dictionary<int, Type>();
    private static string dataPath;
    private static long avatarID;
    private static long townID;
    private static short levelPoint;
    private static string shardName;

    /// <summary>Reads the account block of the data file and maps every request type by its message id.</summary>
    public static void Load(string path)
    {
        dataPath = path;
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), JsonOptions))
        {
            JsonElement account = doc.RootElement.GetProperty("Account");
            avatarID = account.GetProperty("AvatarId").GetInt64();
            townID = account.GetProperty("TownId").GetInt64();
            levelPoint = account.GetProperty("LevelPoint").GetInt16();
            shardName = account.GetProperty("ShardName").GetString();
        }
        foreach (Type type in typeof(ReqBase).Assembly.GetExportedTypes())
        {
            if (type.IsClass && !type.IsAbstract && type.IsSubclassOf(typeof(ReqBase)))
            {
                requestTypes.Add(MessageHash.ToId(type), type);
            }
        }
    }

    public static Type RequestType(int messageId)
    {
        Type type;
        return requestTypes.TryGetValue(messageId, out type) ? type : null;
    }

    /// <summary>The reply to a request; null when the request has no reply type.</summary>
    public static object Answer(ReqBase req)
    {
        switch (req)
        {
            case ESEntryPointReq entry:
                return new ESEntryPointAck
                {
                    Result = ESEntryPointResult.Success,
                    DispatchServerIp = "127.0.0.1",
                    DispatchServerPort = Program.DsPort,
                    AvatarId = entry.AvatarId != 0 ? entry.AvatarId : avatarID,
                    GlobalSessionKey = entry.GlobalSessionKey != 0 ? entry.GlobalSessionKey : 1,
                    ImageServerUrl = Program.HttpBase + "/Image",
                    ImageDownloadUrl = Program.HttpBase + "/Image",
                };
            case DSAccountAuthReq _:
                return new DSAccountAuthAck { Result = DSAccountAuthResult.Success, MyTownId = townID, LevelPoint = levelPoint };
            case DSTownBookingReq _:
                return new DSTownBookingAck { Result = DSTownBookingResult.Success, TownServerIp = "127.0.0.1", TownServerPort = Program.TsPort };
            case TSAccountAuthReq _:
                return new TSAccountAuthAck { Result = TSAccountAuthResult.Success, ShardName = shardName, ServerTime = DateTime.Now };
            case AvatarRegisterReq _:
                if (townID == 0)
                {
                    townID = 1;
                }
                return Generic(req);
            case AvatarTownLoginVisitReq _:
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(dataPath), JsonOptions))
                {
                    AvatarBag avatar = (AvatarBag)FromJson(doc.RootElement.GetProperty("AvatarBag"), typeof(AvatarBag));
                    avatar.AvatarId = avatarID;
                    avatar.LevelPoint = levelPoint;
                    TownBag town = (TownBag)FromJson(doc.RootElement.GetProperty("TownBag"), typeof(TownBag));
                    return new AvatarTownLoginVisitAck { Result = AvatarTownLoginVisitResult.Success, AvatarBag = avatar, TownBag = town };
                }
            default:
                return Generic(req);
        }
    }

    /// <summary>FooReq gets a new FooAck (same namespace), with Result at value 0 when that is defined.</summary>
    private static object Generic(ReqBase req)
    {
        Type reqType = req.GetType();
        string name = reqType.FullName;
        if (name.EndsWith("Req") == false)
        {
            return null;
        }
        Type ackType = reqType.Assembly.GetType(name.Substring(0, name.Length - 3) + "Ack");
        if (ackType == null || ackType.IsAbstract || ackType.IsSubclassOf(typeof(AckBase)) == false)
        {
            return null;
        }
        object ack = Activator.CreateInstance(ackType);
        PropertyInfo result = ackType.GetProperty("Result");
        if (result != null && result.CanWrite && result.PropertyType.IsEnum && Enum.IsDefined(result.PropertyType, 0))
        {
            result.SetValue(ack, Enum.ToObject(result.PropertyType, 0));
        }
        return ack;
    }

    /// <summary>The type's name and, when it has them, its result and a few ids, for the log.</summary>
    public static string Describe(object message)
    {
        string text = message.GetType().Name;
        foreach (string field in new[] { "Result", "AvatarId", "TownId", "MyTownId", "DispatchServerPort", "TownServerPort" })
        {
            PropertyInfo p = message.GetType().GetProperty(field);
            if (p != null)
            {
                text += " " + field + "=" + p.GetValue(message);
            }
        }
        return text;
    }

    /// <summary>
    /// Builds a protocol object from JSON by its property names: numbers, strings, booleans, enums
    /// (by name or value), DateTime ("now" or a date), TimeSpan, lists and nested structs. The
    /// properties' setters mark the fields as set, so exactly what the file names is sent.
    /// </summary>
    public static object FromJson(JsonElement e, Type t)
    {
        if (t == typeof(string))
        {
            return e.GetString();
        }
        if (t == typeof(bool))
        {
            return e.GetBoolean();
        }
        if (t.IsEnum)
        {
            return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
        }
        if (t == typeof(DateTime))
        {
            return e.GetString() == "now" ? DateTime.Now : DateTime.Parse(e.GetString(), CultureInfo.InvariantCulture);
        }
        if (t == typeof(TimeSpan))
        {
            return TimeSpan.Parse(e.GetString(), CultureInfo.InvariantCulture);
        }
        if (t == typeof(double) || t == typeof(float))
        {
            return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
        }
        if (t.IsPrimitive)
        {
            return Convert.ChangeType(e.GetInt64(), t, CultureInfo.InvariantCulture);
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            IList list = (IList)Activator.CreateInstance(t);
            foreach (JsonElement item in e.EnumerateArray())
            {
                list.Add(FromJson(item, t.GetGenericArguments()[0]));
            }
            return list;
        }
        object o = Activator.CreateInstance(t);
        foreach (JsonProperty p in e.EnumerateObject())
        {
            PropertyInfo pi = t.GetProperty(p.Name);
            if (pi == null || pi.CanWrite == false)
            {
                throw new InvalidDataException(dataPath + ": " + t.Name + " has no field " + p.Name);
            }
            pi.SetValue(o, FromJson(p.Value, pi.PropertyType));
        }
        return o;
    }
}
