using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

/// <summary>
/// Reckonings on the player's data: crystal prices of skipped waits and missing items, stock
/// checks against the silo and the barn, the deltas that asset changes bring, name filters and
/// the base-32 form of IDs shown to the player.
/// </summary>
public static class DataHelper
{
    const string Base32Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUV";

    /// <summary>
    /// Crystals per started span of waiting that is skipped, by kind of wait.
    /// </summary>
    const int ProductionMinutesPerCrystal = 10;
    const int BuildMinutesPerCrystal = 30;
    const int WaitingMinutesPerCrystal = 20;

    /// <summary>
    /// Coins that one crystal stands for when missing items are paid with crystals.
    /// </summary>
    const int CoinsPerCrystal = 20;

    // ----- ids

    public static string ChangeLongToBase32(long value)
    {
        if (value == 0)
            return "0";
        bool negative = value < 0;
        ulong rest = negative ? (ulong)(-value) : (ulong)value;
        StringBuilder sb = new StringBuilder();
        while (rest > 0)
        {
            sb.Insert(0, Base32Digits[(int)(rest % 32)]);
            rest /= 32;
        }
        if (negative)
            sb.Insert(0, '-');
        return sb.ToString();
    }

    /// <summary>
    /// The reverse of ChangeLongToBase32; letters may be in either case, and a text that is no
    /// base-32 number gives 0.
    /// </summary>
    public static long ChangeBase32ToLong(string text)
    {
        if (string.IsNullOrEmpty(text))
            return 0;
        string digits = text.Trim().ToUpperInvariant();
        bool negative = digits.StartsWith("-");
        if (negative)
            digits = digits.Substring(1);
        long value = 0;
        foreach (char c in digits)
        {
            int digit = Base32Digits.IndexOf(c);
            if (digit < 0)
                return 0;
            value = value * 32 + digit;
        }
        return negative ? -value : value;
    }

    // ----- names and chat

    /// <summary>
    /// The words that names may not hold, from the text table "Blueprint/NameFilter" (one word a
    /// line).
    /// </summary>
    public static List<string> LoadNameFilter()
    {
        List<string> words = new List<string>();
        TextAsset asset = Resources.Load<TextAsset>("Blueprint/NameFilter");
        if (asset != null)
        {
            foreach (string line in asset.text.Split('\n'))
            {
                string word = line.Trim();
                if (word.Length > 0)
                    words.Add(word);
            }
        }
        return words;
    }

    public static bool CanUseName(string name, List<string> filterWords)
    {
        if (string.IsNullOrEmpty(name) || name.Trim().Length == 0)
            return false;
        foreach (string word in filterWords)
        {
            if (name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// The text with every filtered word masked by as many '*'.
    /// </summary>
    public static string ApplyFilter(string text, List<string> filterWords)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        foreach (string word in filterWords)
        {
            int index = text.IndexOf(word, StringComparison.OrdinalIgnoreCase);
            while (index >= 0)
            {
                text = text.Substring(0, index) + new string('*', word.Length) + text.Substring(index + word.Length);
                index = text.IndexOf(word, index + word.Length, StringComparison.OrdinalIgnoreCase);
            }
        }
        return text;
    }

    // ----- crystal prices

    static int CrystalsForWait(DateTime endAt, int minutesPerCrystal)
    {
        double minutes = (endAt - ManagerBase<NetworkManager>.Instance.Now).TotalMinutes;
        return minutes <= 0 ? 0 : (int)Math.Ceiling(minutes / minutesPerCrystal);
    }

    public static int CalcCrystalOnSkipProductionTime(DateTime endAt)
    {
        return CrystalsForWait(endAt, ProductionMinutesPerCrystal);
    }

    public static int CalcCrystalOnSkipBuildTime(DateTime endAt)
    {
        return CrystalsForWait(endAt, BuildMinutesPerCrystal);
    }

    public static int CalcCrystalOnSkipDwellerOrderTime(DateTime endAt)
    {
        return CrystalsForWait(endAt, WaitingMinutesPerCrystal);
    }

    public static int CalcCrystalOnSkipRandomBoxWaiting(DateTime endAt)
    {
        return CrystalsForWait(endAt, WaitingMinutesPerCrystal);
    }

    public static int CalcCrystalOnSkipLetterWaiting(DateTime endAt)
    {
        return CrystalsForWait(endAt, WaitingMinutesPerCrystal);
    }

    public static int CalcCrystalOnSkipSpecialtyHand(DateTime endAt)
    {
        return CrystalsForWait(endAt, WaitingMinutesPerCrystal);
    }

    /// <summary>
    /// Crystals for missing stuff: its coin price in crystals, at least one crystal an item.
    /// </summary>
    public static int CalcCrystalOnItemPrice(int stuffRefID, int count)
    {
        if (count <= 0)
            return 0;
        Blueprint.Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[stuffRefID];
        return Math.Max(count, (int)Math.Ceiling(stuff.Price * (double)count / CoinsPerCrystal));
    }

    /// <summary>
    /// The coin price of one more animal of a kind: the "Livestock" price of the OpenLevel table
    /// for as many as the town keeps already (the last price once all are used).
    /// </summary>
    public static int calcCurrentLiveStockPrice(Blueprint.Livestock livestockRef)
    {
        List<BlueprintStorage.OpenLevelLimit> prices = BlueprintStorage.Instance.GetLivestockOpenValue(livestockRef.ID);
        if (prices.Count == 0)
            return 0;
        int owned = ManagerBase<DataManager>.Instance.GetLiveStockCount(livestockRef.ID);
        return prices[Math.Min(owned, prices.Count - 1)].cost;
    }

    // ----- storages

    /// <summary>
    /// My silo (crops) or barn (stuff).
    /// </summary>
    public static StorageStuffData GetStorage(Blueprint.StuffType type)
    {
        MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
        return type == Blueprint.StuffType.Silo ? myAvatar.SeedStorage : myAvatar.StuffStorage;
    }

    static StorageStuffData GetStorageOf(StorageStuffData seedStorage, StorageStuffData stuffStorage, int stuffRefID)
    {
        return BlueprintStorage.Instance.Tables.Stuff[stuffRefID].Type == Blueprint.StuffType.Silo ? seedStorage : stuffStorage;
    }

    public static bool IsEnoughOrder(StorageStuffData seedStorage, StorageStuffData stuffStorage, int stuffRefID, int count)
    {
        return GetStorageOf(seedStorage, stuffStorage, stuffRefID).FindItemByRefID(stuffRefID) >= count;
    }

    public static bool IsEnoughOrder(StorageStuffData seedStorage, StorageStuffData stuffStorage, List<MaterialItem> materials)
    {
        foreach (MaterialItem material in materials)
        {
            if (!IsEnoughOrder(seedStorage, stuffStorage, material.ItemRef, material.Count))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Giving away this many of a crop leaves none of it to sow again.
    /// </summary>
    public static bool IsEmptyCropAfterSupply(int stuffRefID, int count)
    {
        if (BlueprintStorage.Instance.Tables.Stuff[stuffRefID].Type != Blueprint.StuffType.Silo)
            return false;
        return GetStorage(Blueprint.StuffType.Silo).FindItemByRefID(stuffRefID) - count <= 0;
    }

    public static void ChangeClothBagItemCount(MyAvatarData myAvatar, ClothBagChangeItemCount change)
    {
        Blueprint.Equipment equipment = BlueprintStorage.Instance.Tables.Equipment[change.EquipmentRef];
        ClothBagType bagType = equipment.Socket == Blueprint.Socket.HeadAcc ? ClothBagType.HeadAcc
            : equipment.Socket == Blueprint.Socket.BodyAcc ? ClothBagType.BodyAcc : ClothBagType.Body;
        ClothBag bag = myAvatar.ClothBagList == null ? null : myAvatar.ClothBagList.Find(a => a.ClothBagType == bagType);
        if (bag == null)
            return;
        if (bag.ItemList == null)
            bag.ItemList = new List<ClothBagItem>();
        ClothBagItem item = bag.ItemList.Find(a => a.EquipmentRef == change.EquipmentRef);
        if (item == null)
        {
            item = new ClothBagItem { EquipmentRef = change.EquipmentRef };
            bag.ItemList.Add(item);
        }
        item.ItemCount += change.DeltaItemCount;
        if (item.ItemCount <= 0)
            bag.ItemList.Remove(item);
    }

    // ----- towns and shops

    /// <summary>
    /// Fills a bag for the NPC town (ID -1) with the road shop it keeps.
    /// </summary>
    public static void GetNpcTown(TownBag townBag)
    {
        TownData npcTown = ManagerBase<DataManager>.Instance.AddTown(-1);
        townBag.RoadShop = npcTown.RoadShop;
        townBag.NpcTownRoadShopItemList = npcTown.NpcRoadShopItems;
    }

    /// <summary>
    /// The shop of a type one grade up, or null at the top grade.
    /// </summary>
    public static Blueprint.Shop GetNextGradeShop(Blueprint.ShopType shopType, int grade)
    {
        foreach (var item in BlueprintStorage.Instance.Tables.Shop.Records)
        {
            if (item.Value.ShopType == shopType && item.Value.Grade == grade + 1)
                return item.Value;
        }
        return null;
    }

    // ----- asset change deltas

    public static int GetCoinDelta(List<AvatarMoneyChangeBase> changes)
    {
        int delta = 0;
        if (changes != null)
        {
            foreach (AvatarMoneyChangeBase change in changes)
            {
                if (change.AvatarMoneyChangeMoney != null)
                    delta += change.AvatarMoneyChangeMoney.DeltaCoin;
            }
        }
        return delta;
    }

    public static int GetCrystalDelta(List<AvatarMoneyChangeBase> changes)
    {
        int delta = 0;
        if (changes != null)
        {
            foreach (AvatarMoneyChangeBase change in changes)
            {
                if (change.AvatarMoneyChangeMoney != null)
                    delta += change.AvatarMoneyChangeMoney.DeltaCrystal;
            }
        }
        return delta;
    }

    public static int GetHeartDelta(List<AvatarMoneyChangeBase> changes)
    {
        int delta = 0;
        if (changes != null)
        {
            foreach (AvatarMoneyChangeBase change in changes)
            {
                if (change.AvatarMoneyChangeMoney != null)
                    delta += change.AvatarMoneyChangeMoney.DeltaHeart;
            }
        }
        return delta;
    }

    static int GetExpDelta(List<AvatarLevelChangeBase> changes)
    {
        int delta = 0;
        foreach (AvatarLevelChangeBase change in changes)
        {
            if (change.AvatarLevelChangeExp != null)
                delta += change.AvatarLevelChangeExp.DeltaExp;
        }
        return delta;
    }

    /// <summary>
    /// The fame points gained: the last new point count less the points held now (read before the
    /// change is applied).
    /// </summary>
    public static int GetFameDelta(List<FameChangeBase> changes)
    {
        AvatarFame fame = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarFame;
        int before = fame != null ? fame.FamePoint : 0;
        int after = before;
        foreach (FameChangeBase change in changes)
        {
            if (change.FameChangeFame != null)
                after = change.FameChangeFame.NewFamePoint;
            else if (change.FameChangePoint != null)
                after = change.FameChangePoint.NewFamePoint;
        }
        return after - before;
    }

    /// <summary>
    /// What the changes bring beyond what the asset basket already showed.
    /// </summary>
    public static int AdjustExp(List<AvatarLevelChangeBase> changes, int shownExp)
    {
        return GetExpDelta(changes) - shownExp;
    }

    public static int AdjustCoin(List<AvatarMoneyChangeBase> changes, int shownCoin)
    {
        return GetCoinDelta(changes) - shownCoin;
    }

    public static int AdjustCrystal(List<AvatarMoneyChangeBase> changes, int shownCrystal)
    {
        return GetCrystalDelta(changes) - shownCrystal;
    }

    public static int AdjustHeart(List<AvatarMoneyChangeBase> changes, int shownHeart)
    {
        return GetHeartDelta(changes) - shownHeart;
    }

    public static long AdjustSkillExp(List<SkillChangeBase> changes, long shownExp)
    {
        long delta = 0;
        foreach (SkillChangeBase change in changes)
        {
            if (change.SkillChangeExp != null)
                delta += change.SkillChangeExp.DeltaSkillExp;
        }
        return delta - shownExp;
    }

    /// <summary>
    /// The crops, stuff and furniture gained, one reward item a kind.
    /// </summary>
    public static List<RewardItem> GetAcquiredItems(List<SiloChangeBase> silos, List<BarnChangeBase> barns, List<FurnitureChangeBase> furnitures)
    {
        List<RewardItem> items = new List<RewardItem>();
        if (silos != null)
        {
            foreach (SiloChangeBase change in silos)
            {
                if (change.SiloItemChangeCount != null && change.SiloItemChangeCount.DeltaItemCount > 0)
                    AddReward(items, change.SiloItemChangeCount.SiloItemRef, (int)change.SiloItemChangeCount.DeltaItemCount);
            }
        }
        if (barns != null)
        {
            foreach (BarnChangeBase change in barns)
            {
                if (change.BarnItemChangeCount != null && change.BarnItemChangeCount.DeltaItemCount > 0)
                    AddReward(items, change.BarnItemChangeCount.BarnItemRef, change.BarnItemChangeCount.DeltaItemCount);
            }
        }
        if (furnitures != null)
        {
            foreach (FurnitureChangeBase change in furnitures)
            {
                if (change.FurnitureItemChangeCount != null && change.FurnitureItemChangeCount.DeltaItemCount > 0)
                    AddReward(items, change.FurnitureItemChangeCount.FurnitureRef, change.FurnitureItemChangeCount.DeltaItemCount);
            }
        }
        return items;
    }

    public static List<RewardItem> GetAcquiredArtifacts(List<ArtifactChangeBase> artifacts)
    {
        List<RewardItem> items = new List<RewardItem>();
        if (artifacts != null)
        {
            foreach (ArtifactChangeBase change in artifacts)
            {
                if (change.ArtifactItemChangeCount != null && change.ArtifactItemChangeCount.DeltaItemCount > 0)
                    AddReward(items, change.ArtifactItemChangeCount.ArtifactRef, change.ArtifactItemChangeCount.DeltaItemCount);
            }
        }
        return items;
    }

    public static List<RewardItem> GetAcquiredTickets(List<TicketChangeBase> tickets)
    {
        List<RewardItem> items = new List<RewardItem>();
        if (tickets != null)
        {
            foreach (TicketChangeBase change in tickets)
            {
                if (change.TicketItemChangeCount != null && change.TicketItemChangeCount.DeltaCount > 0)
                    AddReward(items, change.TicketItemChangeCount.TicketRef, change.TicketItemChangeCount.DeltaCount);
            }
        }
        return items;
    }

    static void AddReward(List<RewardItem> items, int itemRef, int count)
    {
        RewardItem item = items.Find(a => a.ItemRef == itemRef);
        if (item == null)
        {
            item = new RewardItem { ItemRef = itemRef };
            items.Add(item);
        }
        item.Count = (short)(item.Count + count);
    }
}
