using System;
using System.Collections.Generic;
using QuavaRix.Blueprint;

/// <summary>
/// The downloaded design tables (Resources "Blueprint/Tables") and the lookups the game makes on
/// them. Action permit levels, ranch and factory open levels and UI strings come from text tables
/// beside it: "Blueprint/ActionPermit" (action, level), "Blueprint/OpenLevel" (Ranch, Factory or Livestock,
/// ref, level, cost, Crystal or Coin) and "Blueprint/UIString" (key, text; English, with
/// "Blueprint/UIString_<lang>" for another language).
/// </summary>
public class BlueprintStorage : MetaDataManager
{
    /// <summary>
    /// One more building of a kind: the avatar level it opens at and what it costs.
    /// </summary>
    public class OpenLevelLimit
    {
        public int level;
        public int cost;
        public bool isCrystal;
    }

    /// <summary>
    /// The limits and refill times of the avatar's timed resources (letter paper, water bucket,
    /// fish feed, specialty hands, pond fishing tokens), from the text table "Blueprint/Const"
    /// (name, value; times in minutes).
    /// </summary>
    public static class Const
    {
        public static int MaxLetterCount { get { return GetInt("MaxLetterCount"); } }
        public static int MaxWaterCount { get { return GetInt("MaxWaterCount"); } }
        public static int MaxFeedCount { get { return GetInt("MaxFeedCount"); } }
        public static int MaxHandCount { get { return GetInt("MaxHandCount"); } }
        public static int MaxPondFishingTokenCount { get { return GetInt("MaxPondFishingTokenCount"); } }

        public static TimeSpan LetterCoolTime { get { return GetMinutes("LetterCoolTime"); } }
        public static TimeSpan WaterCoolTimeMin { get { return GetMinutes("WaterCoolTimeMin"); } }
        public static TimeSpan FeedCoolTime { get { return GetMinutes("FeedCoolTime"); } }
        public static TimeSpan HandCoolTime { get { return GetMinutes("HandCoolTime"); } }
        public static TimeSpan PondFishingTokenCoolTime { get { return GetMinutes("PondFishingTokenCoolTime"); } }

        static int GetInt(string name)
        {
            return int.Parse(Instance.GetTextValue("Blueprint/Const", name));
        }

        static TimeSpan GetMinutes(string name)
        {
            return TimeSpan.FromMinutes(GetInt(name));
        }
    }

    static BlueprintStorage instance;

    public static BlueprintStorage Instance
    {
        get
        {
            if (instance == null)
                instance = new BlueprintStorage();
            return instance;
        }
    }

    BlueprintStorage() : base("Blueprint/Tables")
    {
    }

    public int GetConstantInt(ConstantType type)
    {
        return int.Parse(Tables.Constant[type].Value);
    }

    /// <summary>
    /// The avatar level from which an action is allowed; an action the table does not name is
    /// allowed from the start.
    /// </summary>
    public int GetActionPermitLevel(PermitActionType type)
    {
        foreach (string[] row in GetTextTable("Blueprint/ActionPermit"))
        {
            if (row[0] == type.ToString())
                return int.Parse(row[1]);
        }
        return 0;
    }

    public string GetUIString(string key)
    {
        return GetLocalizedTextValue("Blueprint/UIString", key);
    }

    public List<OpenLevelLimit> GetRanchOpenValue(int ranchRef)
    {
        return GetOpenValue("Ranch", ranchRef);
    }

    public List<OpenLevelLimit> GetFactoryOpenValue(int factoryRef)
    {
        return GetOpenValue("Factory", factoryRef);
    }

    public List<OpenLevelLimit> GetFarmOpenValue(int farmRef)
    {
        return GetOpenValue("Farm", farmRef);
    }

    public List<OpenLevelLimit> GetLivestockOpenValue(int livestockRef)
    {
        return GetOpenValue("Livestock", livestockRef);
    }

    List<OpenLevelLimit> GetOpenValue(string kind, int refID)
    {
        List<OpenLevelLimit> list = new List<OpenLevelLimit>();
        foreach (string[] row in GetTextTable("Blueprint/OpenLevel"))
        {
            if (row[0] == kind && int.Parse(row[1]) == refID)
            {
                list.Add(new OpenLevelLimit
                {
                    level = int.Parse(row[2]),
                    cost = int.Parse(row[3]),
                    isCrystal = row[4] == "Crystal",
                });
            }
        }
        list.Sort((a, b) => a.level.CompareTo(b.level));
        return list;
    }

    /// <summary>
    /// The silo (isSeed) or barn one grade above the given one, or null at the top grade.
    /// </summary>
    public WareHouse GetNextWarehouse(bool isSeed, int grade)
    {
        StuffType type = isSeed ? StuffType.Silo : StuffType.Barn;
        foreach (var item in Tables.WareHouse.Records)
        {
            if (item.Value.Type == type && item.Value.Grade == grade + 1)
                return item.Value;
        }
        return null;
    }

    /// <summary>
    /// The next grade of a specialty group, or null at the top grade.
    /// </summary>
    public Specialty GetNextSpecialty(int groupID, int grade)
    {
        foreach (var item in Tables.Specialty.Records)
        {
            if (item.Value.GroupID == groupID && item.Value.Grade == grade + 1)
                return item.Value;
        }
        return null;
    }

    /// <summary>
    /// Asks the store for the prices of every product of the Payment table; the answers come back
    /// through CylarixHubMain to DataManager.SetMarketProductInfo.
    /// </summary>
    public void RequestPaymentData()
    {
        List<string> products = new List<string>();
        foreach (var item in Tables.Payment.Records)
        {
            products.Add(GameConfig.Build.MarketType == QuavaRix.MarketType.AppleAppStore ? item.Value.AppleProductCode : item.Value.GoogleProductCode);
        }
        CylarixHubMain.Instance.InitIAB(products.ToArray());
    }
}
