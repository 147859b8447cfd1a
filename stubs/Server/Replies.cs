// Stand-in for the game's servers' logic: what the stand-in server answers. It is not a game server;
// it checks no game rule beyond what a reply needs. The login path gets its real replies (the entry
// call names the DS, the DS account auth names the town from town.json, the DS booking names the
// TS, the TS auth gives the server time, the town visit gives the avatar and the town). The avatar
// and the town are read from town.json once, at start, and kept in memory while the server runs:
// the farm's requests change them and answer with the changes that their client code reads, built
// from the request's values, that avatar and town, and the rows of the game's blueprint tables
// (Tables.bytes), so what one request changed is there for the next and for the next town visit.
// A part of the game may keep its replies in a file of its own (Replies.<part>.cs, its Answer<Part>
// method) and its data in town.<part>.json beside town.json, merged in at start.
// A real-money payment answers unpaid (VerificationError): nothing is bought. Any other request
// FooReq gets a new FooAck with Result set to its enum's value 0 (the success member) when it has
// one. With TownId 0 in town.json (a new player, sent to make an avatar), an AvatarRegisterReq
// gives the account town 1 until the server stops.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using QuavaRix;
using Thrift.Protocol;
using Thrift.Transport;
using Blueprint = QuavaRix.Blueprint;

public static partial class Replies
{
    private static readonly JsonDocumentOptions JsonOptions = new JsonDocumentOptions
    {
        CommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
    };

    private static readonly Dictionary<int, Type> requestTypes = new Dictionary<int, Type>();
    // The replies of the parts of the game that stand in files of their own (Replies.<part>.cs):
    // each private static object Answer<Part>(ReqBase req) gives its reply, or null for a
    // request that is not its own.
    private static readonly List<Func<ReqBase, object>> partAnswers = new List<Func<ReqBase, object>>();
    private static readonly object sync = new object();
    private static string dataPath;
    private static string tablesPath;
    private static long avatarID;
    private static long townID;
    private static short levelPoint;
    private static string shardName;
    private static AvatarBag avatar;
    private static TownBag town;
    private static Blueprint.Tables tables;

    /// <summary>
    /// Reads the data file (the account, the avatar and the town kept from now on) and the
    /// blueprint tables, and maps every request type by its message id.
    /// </summary>
    public static void Load(string path, string blueprintPath)
    {
        dataPath = path;
        tablesPath = blueprintPath;
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), JsonOptions))
        {
            JsonElement account = doc.RootElement.GetProperty("Account");
            avatarID = account.GetProperty("AvatarId").GetInt64();
            townID = account.GetProperty("TownId").GetInt64();
            levelPoint = account.GetProperty("LevelPoint").GetInt16();
            shardName = account.GetProperty("ShardName").GetString();
            avatar = (AvatarBag)FromJson(doc.RootElement.GetProperty("AvatarBag"), typeof(AvatarBag));
            avatar.AvatarId = avatarID;
            avatar.LevelPoint = levelPoint;
            town = (TownBag)FromJson(doc.RootElement.GetProperty("TownBag"), typeof(TownBag));
        }
        // The data of one part of the game may stand in a file of its own beside it
        // (town.<part>.json): its AvatarBag and TownBag are merged in.
        string[] parts = Directory.GetFiles(Path.GetDirectoryName(Path.GetFullPath(path)), Path.GetFileNameWithoutExtension(path) + ".*.json");
        Array.Sort(parts, StringComparer.Ordinal);
        foreach (string part in parts)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(part), JsonOptions))
            {
                if (doc.RootElement.TryGetProperty("AvatarBag", out JsonElement partAvatar))
                {
                    Merge(avatar, partAvatar);
                }
                if (doc.RootElement.TryGetProperty("TownBag", out JsonElement partTown))
                {
                    Merge(town, partTown);
                }
            }
        }
        // The silo's and the barn's TypeCount is the count of all their items, whichever files
        // hold them: the data files leave it to this count.
        if (avatar.SiloInfo != null && avatar.SiloInfo.SiloItemList != null)
        {
            avatar.SiloInfo.TypeCount = avatar.SiloInfo.SiloItemList.Sum(item => item.SiloItemCount);
        }
        if (avatar.BarnInfo != null && avatar.BarnInfo.BarnItemList != null)
        {
            avatar.BarnInfo.TypeCount = avatar.BarnInfo.BarnItemList.Sum(item => item.BarnItemCount);
        }
        foreach (MethodInfo answer in typeof(Replies).GetMethods(BindingFlags.Static | BindingFlags.NonPublic))
        {
            ParameterInfo[] ps = answer.GetParameters();
            if (answer.Name.StartsWith("Answer") && ps.Length == 1 && ps[0].ParameterType == typeof(ReqBase) && answer.ReturnType == typeof(object))
            {
                partAnswers.Add((Func<ReqBase, object>)answer.CreateDelegate(typeof(Func<ReqBase, object>)));
            }
        }
        tables = new Blueprint.Tables();
        using (FileStream stream = File.OpenRead(blueprintPath))
        {
            tables.Read(new TBinaryProtocol(new TStreamTransport(stream, null)));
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
        lock (sync)
        {
            return Reply(req);
        }
    }

    private static object Reply(ReqBase req)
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
            case AvatarRegisterReq register:
                if (townID == 0)
                {
                    townID = 1;
                }
                Register(register);
                return Generic(req);
            case AvatarTownLoginVisitReq visit when visit.TownId == townID || visit.TownId == 0:
                // Another player's town is a part's answer (Replies.Social.cs).
                return new AvatarTownLoginVisitAck { Result = AvatarTownLoginVisitResult.Success, AvatarBag = avatar, TownBag = town };
            case FarmCropAddReq cropAdd:
            {
                // The seed of a crop is the silo item of the crop's own ref (UIStateCropSeed), one a farm.
                Blueprint.Crop crop = CropRow(cropAdd.CropRef);
                FarmCropAddAck ack = new FarmCropAddAck { Result = FarmResult.Success, FarmChangeList = new List<FarmChangeBase>() };
                foreach (int farmNo in cropAdd.FarmNoList)
                {
                    ack.FarmChangeList.Add(CropState(farmNo, crop.ID, DateTime.Now.AddMinutes(crop.CoolTime), 0));
                }
                ack.SiloChangeList = new List<SiloChangeBase> { Silo(crop.ID, -cropAdd.FarmNoList.Count) };
                return ack;
            }
            case FarmCropAddNowReq cropAddNow:
            {
                // One seed bought at the crop's crystal price and sown at once: no silo change.
                Blueprint.Crop crop = CropRow(cropAddNow.CropRef);
                if (avatar.Money.Crystal < crop.Crystal)
                {
                    return new FarmCropAddNowAck { Result = FarmResult.UnderflowCrystal };
                }
                return new FarmCropAddNowAck
                {
                    Result = FarmResult.Success,
                    FarmChangeList = new List<FarmChangeBase> { CropState(cropAddNow.FarmNo, crop.ID, DateTime.Now.AddMinutes(crop.CoolTime), 0) },
                    MoneyChangeList = Money(0, -crop.Crystal, 0),
                };
            }
            case FarmCropFinishNowReq finishNow:
            {
                // A crop is ripe from its GrowAt on (FarmData.CanHavest).
                if (avatar.Money.Crystal < finishNow.CostCrystalSum)
                {
                    return new FarmCropFinishNowAck { Result = FarmResult.UnderflowCrystal };
                }
                Farm farm = FindFarm(finishNow.FarmNo);
                return new FarmCropFinishNowAck
                {
                    Result = FarmResult.Success,
                    FarmChangeList = new List<FarmChangeBase> { CropState(finishNow.FarmNo, finishNow.CropRef, DateTime.Now, farm != null ? farm.HelperId : 0) },
                    MoneyChangeList = Money(0, -finishNow.CostCrystalSum, 0),
                };
            }
            case FarmCropCollectReq collect:
            {
                // A crop yields FruitQty of the stuff of its own ref (UIStateCropHarvest), into the
                // barn for a barn stuff, else the silo; one change an item, as the client's basket
                // takes it off once. A harvest that its storage cannot take answers OverflowStorage.
                FarmCropCollectAck ack = new FarmCropCollectAck
                {
                    Result = FarmResult.Success,
                    FarmChangeList = new List<FarmChangeBase>(),
                    SiloChangeList = new List<SiloChangeBase>(),
                    BarnChangeList = new List<BarnChangeBase>(),
                };
                Dictionary<int, int> harvest = new Dictionary<int, int>();
                List<int> harvested = new List<int>();
                int toBarn = 0, toSilo = 0;
                foreach (int farmNo in collect.FarmNoList)
                {
                    Farm farm = FindFarm(farmNo);
                    if (farm == null || farm.CropRef == 0)
                    {
                        continue;
                    }
                    Blueprint.Crop crop = CropRow(farm.CropRef);
                    int count;
                    harvest.TryGetValue(crop.ID, out count);
                    harvest[crop.ID] = count + crop.FruitQty;
                    harvested.Add(farmNo);
                    Blueprint.Stuff stuff = tables.Stuff[crop.ID];
                    toBarn += stuff != null && stuff.Type == Blueprint.StuffType.Barn ? crop.FruitQty : 0;
                    toSilo += stuff != null && stuff.Type == Blueprint.StuffType.Barn ? 0 : crop.FruitQty;
                }
                if (avatar.BarnInfo.TypeCount + toBarn > avatar.BarnInfo.BarnCapacity || avatar.SiloInfo.TypeCount + toSilo > avatar.SiloInfo.SiloCapacity)
                {
                    return new FarmCropCollectAck { Result = FarmResult.OverflowStorage };
                }
                foreach (int farmNo in harvested)
                {
                    ack.FarmChangeList.Add(CropState(farmNo, 0, DateTime.MinValue, 0));
                }
                foreach (KeyValuePair<int, int> item in harvest)
                {
                    Blueprint.Stuff stuff = tables.Stuff[item.Key];
                    if (stuff != null && stuff.Type == Blueprint.StuffType.Barn)
                    {
                        ack.BarnChangeList.Add(Barn(item.Key, item.Value));
                    }
                    else
                    {
                        ack.SiloChangeList.Add(Silo(item.Key, item.Value));
                    }
                }
                return ack;
            }
            case FarmCropWaterReq water:
            {
                // A bucket spent; a growing crop (a friend's, in the town visited) has half its
                // time left taken off (nothing in the client names how much water speeds it), and
                // the waterer is its helper.
                FarmWaterBucketInfo bucket = avatar.FarmWaterBucketInfo;
                bucket.FarmWaterBucketCount = (short)Math.Max(0, bucket.FarmWaterBucketCount - 1);
                FarmCropWaterAck ack = new FarmCropWaterAck { Result = FarmResult.Success, FarmWaterBucketInfo = bucket };
                Farm farm = FindFarm(water.FarmNo);
                DateTime now = DateTime.Now;
                if (farm != null && farm.CropRef != 0 && farm.GrowAt > now)
                {
                    DateTime growAt = now + TimeSpan.FromTicks((farm.GrowAt - now).Ticks / 2);
                    ack.FarmChangeList = new List<FarmChangeBase> { CropState(farm.FarmNo, farm.CropRef, growAt, avatar.AvatarId) };
                }
                return ack;
            }
            case SaleItemPaymentCollectReq _:
                return new SaleItemPaymentCollectAck { Result = SaleItemPaymentResult.VerificationError };
            default:
                foreach (Func<ReqBase, object> answer in partAnswers)
                {
                    object ack = answer(req);
                    if (ack != null)
                    {
                        return ack;
                    }
                }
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

    /// <summary>A farm of the town kept in memory, else of the other town visited last; null when neither has that number.</summary>
    private static Farm FindFarm(int farmNo)
    {
        Farm farm = town.FarmList == null ? null : town.FarmList.Find(f => f.FarmNo == farmNo);
        return farm ?? visitedTown?.FarmList?.Find(f => f.FarmNo == farmNo);
    }

    private static Blueprint.Crop CropRow(int cropRef)
    {
        Blueprint.Crop crop = tables.Crop[cropRef];
        if (crop == null)
        {
            throw new InvalidDataException(tablesPath + ": no Crop row " + cropRef);
        }
        return crop;
    }

    /// <summary>Sets a farm's crop (CropRef 0: none) in the town kept; the change that says so.</summary>
    private static FarmChangeBase CropState(int farmNo, int cropRef, DateTime growAt, long helperID)
    {
        Farm farm = FindFarm(farmNo);
        if (farm != null)
        {
            farm.CropRef = cropRef;
            farm.GrowAt = growAt;
            farm.HelperId = helperID;
        }
        return new FarmChangeBase { FarmChangeCropState = new FarmChangeCropState { FarmNo = farmNo, CropRef = cropRef, GrowAt = growAt, HelperId = helperID } };
    }

    /// <summary>
    /// Adds level points to the avatar's; each time they reach the next level's (the UserLevel
    /// table's Exp) the avatar goes up a level with the rest. The change gives the level, the points
    /// in it and the next level's.
    /// </summary>
    private static List<AvatarLevelChangeBase> Level(int exp)
    {
        avatar.Exp += exp;
        Blueprint.UserLevel next = tables.UserLevel[avatar.LevelPoint + 1];
        while (next != null && next.Exp > 0 && avatar.Exp >= next.Exp)
        {
            avatar.Exp -= next.Exp;
            avatar.LevelPoint++;
            next = tables.UserLevel[avatar.LevelPoint + 1];
        }
        AvatarLevelChangeExp change = new AvatarLevelChangeExp { NewLevel = avatar.LevelPoint, NewExp = avatar.Exp, NewMaxExp = next != null ? next.Exp : 0, DeltaExp = exp };
        return new List<AvatarLevelChangeBase> { new AvatarLevelChangeBase { AvatarLevelChangeExp = change } };
    }

    // The stand-in's fame ranks: a rank for each FamePerRank points (the Fame table has no points).
    private const int FamePerRank = 5;

    /// <summary>
    /// Adds fame points to the avatar's; its rank is the Fame table's row of the points (the last
    /// row for more). A new rank gives the change of rank, else the change gives the points alone.
    /// </summary>
    private static List<FameChangeBase> Fame(int points)
    {
        AvatarFame fame = avatar.AvatarFame;
        int oldRef = fame.FameRef;
        fame.FamePoint += points;
        fame.FameRef = 1 + fame.FamePoint / FamePerRank;
        while (fame.FameRef > 1 && tables.Fame[fame.FameRef] == null)
        {
            fame.FameRef--;
        }
        FameChangeBase change = fame.FameRef != oldRef
            ? new FameChangeBase { FameChangeFame = new FameChangeFame { OldFameRef = oldRef, NewFameRef = fame.FameRef, NewFamePoint = fame.FamePoint } }
            : new FameChangeBase { FameChangePoint = new FameChangePoint { NewFamePoint = fame.FamePoint } };
        return new List<FameChangeBase> { change };
    }

    /// <summary>Adds the deltas to the avatar's money; the change gives the money after it and the deltas.</summary>
    private static List<AvatarMoneyChangeBase> Money(int coin, int crystal, int heart)
    {
        AvatarMoney money = avatar.Money;
        money.Coin += coin;
        money.Crystal += crystal;
        money.Heart += heart;
        AvatarMoneyChangeMoney change = new AvatarMoneyChangeMoney
        {
            NewCoin = money.Coin,
            NewCrystal = money.Crystal,
            NewHeart = money.Heart,
            DeltaCoin = coin,
            DeltaCrystal = crystal,
            DeltaHeart = heart,
        };
        return new List<AvatarMoneyChangeBase> { new AvatarMoneyChangeBase { AvatarMoneyChangeMoney = change } };
    }

    /// <summary>
    /// Adds delta of an item to the silo; an item with none left is dropped, and TypeCount (which
    /// the client takes as the silo's total) follows, as the client's StorageStuffData does.
    /// </summary>
    private static SiloChangeBase Silo(int itemRef, int delta)
    {
        SiloInfo silo = avatar.SiloInfo;
        if (silo.SiloItemList == null)
        {
            silo.SiloItemList = new List<SiloItem>();
        }
        SiloItem item = silo.SiloItemList.Find(i => i.SiloItemRef == itemRef);
        if (item == null)
        {
            item = new SiloItem { SiloItemRef = itemRef, SiloItemCount = 0 };
            silo.SiloItemList.Add(item);
        }
        int count = Math.Max(0, item.SiloItemCount + delta);
        silo.TypeCount += count - item.SiloItemCount;
        item.SiloItemCount = count;
        if (count == 0)
        {
            silo.SiloItemList.Remove(item);
        }
        return new SiloChangeBase { SiloItemChangeCount = new SiloItemChangeCount { SiloItemRef = itemRef, DeltaItemCount = delta } };
    }

    /// <summary>Adds delta of an item to the barn, as Silo does to the silo.</summary>
    private static BarnChangeBase Barn(int itemRef, int delta)
    {
        BarnInfo barn = avatar.BarnInfo;
        if (barn.BarnItemList == null)
        {
            barn.BarnItemList = new List<BarnItem>();
        }
        BarnItem item = barn.BarnItemList.Find(i => i.BarnItemRef == itemRef);
        if (item == null)
        {
            item = new BarnItem { BarnItemRef = itemRef, BarnItemCount = 0 };
            barn.BarnItemList.Add(item);
        }
        int count = Math.Max(0, item.BarnItemCount + delta);
        barn.TypeCount += count - item.BarnItemCount;
        item.BarnItemCount = count;
        if (count == 0)
        {
            barn.BarnItemList.Remove(item);
        }
        return new BarnChangeBase { BarnItemChangeCount = new BarnItemChangeCount { BarnItemRef = itemRef, DeltaItemCount = delta } };
    }

    /// <summary>
    /// The type's name and, when it has them, its result, a few ids, the farm request's values and
    /// the change lists that it carries, for the log.
    /// </summary>
    public static string Describe(object message)
    {
        string text = message.GetType().Name;
        foreach (string field in new[] { "Result", "AvatarId", "TownId", "MyTownId", "DispatchServerPort", "TownServerPort", "SaleItemRef", "CropRef", "FarmNo", "FarmNoList", "CostCrystalSum", "FarmWaterBucketInfo", "Pos" })
        {
            PropertyInfo p = message.GetType().GetProperty(field);
            object value = p != null ? p.GetValue(message) : null;
            if (value != null)
            {
                text += " " + field + (value is TBase ? "(" + Text(value) + ")" : "=" + Text(value));
            }
        }
        foreach (PropertyInfo p in message.GetType().GetProperties())
        {
            IList list = p.GetValue(message) as IList;
            if (p.Name.EndsWith("ChangeList") && list != null && list.Count > 0)
            {
                text += " " + p.Name + "=" + Text(list);
            }
        }
        return text;
    }

    /// <summary>A value for the log: a list as [a, b]; a struct as its fields that hold something, a struct in one as Name(fields).</summary>
    private static string Text(object value)
    {
        if (value is IList list)
        {
            List<string> items = new List<string>();
            foreach (object item in list)
            {
                items.Add(Text(item));
            }
            return "[" + string.Join(", ", items) + "]";
        }
        if (value is TBase)
        {
            List<string> fields = new List<string>();
            foreach (PropertyInfo p in value.GetType().GetProperties())
            {
                object v = p.GetValue(value);
                if (v is TBase)
                {
                    fields.Add(p.Name + "(" + Text(v) + ")");
                }
                else if (v != null)
                {
                    fields.Add(p.Name + "=" + Text(v));
                }
            }
            return string.Join(" ", fields);
        }
        if (value is DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Builds a protocol object from JSON by its property names: numbers, strings, booleans, enums
    /// (by name or value), "month" for a number (this month), DateTime ("now", "now+minutes", "now+hh:mm:ss" or a date), TimeSpan, lists, maps and nested structs. The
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
            // "now+30": thirty minutes from the server's start; "now+01:30:00" a time span.
            string text = e.GetString();
            if (text.StartsWith("now+"))
            {
                string span = text.Substring(4);
                return span.Contains(":") ? DateTime.Now + TimeSpan.Parse(span, CultureInfo.InvariantCulture) : DateTime.Now.AddMinutes(double.Parse(span, CultureInfo.InvariantCulture));
            }
            return text == "now" ? DateTime.Now : DateTime.Parse(text, CultureInfo.InvariantCulture);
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
            // "month": the server's month now (a monthly calendar's own month).
            if (e.ValueKind == JsonValueKind.String && e.GetString() == "month")
            {
                return Convert.ChangeType(DateTime.Now.Month, t, CultureInfo.InvariantCulture);
            }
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
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            // A map is a JSON object: its names are the keys (strings, enum names or numbers).
            IDictionary map = (IDictionary)Activator.CreateInstance(t);
            Type keyType = t.GetGenericArguments()[0];
            foreach (JsonProperty p in e.EnumerateObject())
            {
                object key = keyType == typeof(string) ? p.Name : keyType.IsEnum ? Enum.Parse(keyType, p.Name) : Convert.ChangeType(p.Name, keyType, CultureInfo.InvariantCulture);
                map[key] = FromJson(p.Value, t.GetGenericArguments()[1]);
            }
            return map;
        }
        object o = Activator.CreateInstance(t);
        Merge(o, e);
        return o;
    }

    /// <summary>
    /// Sets the fields that the JSON names on a protocol object: a list gets the items added, a
    /// struct that is there already gets its own fields merged, anything else is replaced.
    /// </summary>
    private static void Merge(object o, JsonElement e)
    {
        foreach (JsonProperty p in e.EnumerateObject())
        {
            PropertyInfo pi = o.GetType().GetProperty(p.Name);
            if (pi == null || pi.CanWrite == false)
            {
                throw new InvalidDataException(dataPath + ": " + o.GetType().Name + " has no field " + p.Name);
            }
            object current = pi.GetValue(o);
            if (current is IList list && p.Value.ValueKind == JsonValueKind.Array)
            {
                foreach (object item in (IList)FromJson(p.Value, pi.PropertyType))
                {
                    list.Add(item);
                }
                pi.SetValue(o, list);
            }
            else if (current != null && p.Value.ValueKind == JsonValueKind.Object && !(current is string))
            {
                Merge(current, p.Value);
                pi.SetValue(o, current);
            }
            else
            {
                pi.SetValue(o, FromJson(p.Value, pi.PropertyType));
            }
        }
    }
}
