/*
 * Gives each design record type an L10N() extension that fetches its localized record from
 * BlueprintStorage.Instance.Tables.L10N. There is one overload per type, so the record's
 * compile-time type picks the table. Most overloads index the L10N table by the record's ID.
 * ChanceShop and GachaPeriodTicketShop use their own named ID fields, Achievement and FAQ find
 * their key through KeyOf, and BingoMission borrows its key from the BingoMissionReward table.
 * Each call reads the storage singleton afresh and caches nothing, so the scanning overloads
 * repeat their search on every call.
 */
using System.Collections.Generic;
using Blueprint = QuavaRix.Blueprint;

/// <summary>
/// The localized record of a design record: the record of the same key in Tables.L10N, or null
/// when the strings lack it.
/// </summary>
public static class BlueprintExtensions
{
    public static Blueprint.L10N.Achievement L10N(this Blueprint.Achievement record)
    {
        // Achievement records carry no key, so KeyOf scans the Achievement table for this very
        // object. An object that is not in the table yields key 0, and the lookup then goes to
        // whatever the L10N table holds under 0.
        return BlueprintStorage.Instance.Tables.L10N.Achievement[KeyOf(BlueprintStorage.Instance.Tables.Achievement.Records, record)];
    }

    public static Blueprint.L10N.Aquarium L10N(this Blueprint.Aquarium record)
    {
        // Keyed directly by the record's ID, as are most overloads below.
        return BlueprintStorage.Instance.Tables.L10N.Aquarium[record.ID];
    }

    public static Blueprint.L10N.Artifact L10N(this Blueprint.Artifact record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Artifact[record.ID];
    }

    public static Blueprint.L10N.BeautyShop L10N(this Blueprint.BeautyShop record)
    {
        return BlueprintStorage.Instance.Tables.L10N.BeautyShop[record.ID];
    }

    /// <summary>
    /// A bingo mission record holds no ID of its own; its strings share the key it has in the
    /// BingoMissionReward table.
    /// </summary>
    public static Blueprint.L10N.BingoMission L10N(this Blueprint.BingoMission record)
    {
        // A full scan that compares each reward entry's value to the record with ==. The matching
        // entry's key, not any field of the record, picks the strings.
        foreach (var item in BlueprintStorage.Instance.Tables.BingoMissionReward.Records)
        {
            if (item.Value == record)
                return BlueprintStorage.Instance.Tables.L10N.BingoMission[item.Key];
        }
        // When the record is not in the reward table, this returns null without touching the L10N
        // table.
        return null;
    }

    public static Blueprint.L10N.ChanceShop L10N(this Blueprint.ChanceShop record)
    {
        // Keyed by ChanceShopID rather than ID.
        return BlueprintStorage.Instance.Tables.L10N.ChanceShop[record.ChanceShopID];
    }

    public static Blueprint.L10N.ChatChannel L10N(this Blueprint.ChatChannel record)
    {
        return BlueprintStorage.Instance.Tables.L10N.ChatChannel[record.ID];
    }

    public static Blueprint.L10N.CraftShop L10N(this Blueprint.CraftShop record)
    {
        return BlueprintStorage.Instance.Tables.L10N.CraftShop[record.ID];
    }

    public static Blueprint.L10N.Crop L10N(this Blueprint.Crop record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Crop[record.ID];
    }

    public static Blueprint.L10N.Equipment L10N(this Blueprint.Equipment record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Equipment[record.ID];
    }

    public static Blueprint.L10N.FAQ L10N(this Blueprint.FAQ record)
    {
        // The same scan as Achievement, over the FAQ table.
        return BlueprintStorage.Instance.Tables.L10N.FAQ[KeyOf(BlueprintStorage.Instance.Tables.FAQ.Records, record)];
    }

    public static Blueprint.L10N.Facility L10N(this Blueprint.Facility record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Facility[record.ID];
    }

    public static Blueprint.L10N.Factory L10N(this Blueprint.Factory record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Factory[record.ID];
    }

    public static Blueprint.L10N.Fame L10N(this Blueprint.Fame record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Fame[record.ID];
    }

    public static Blueprint.L10N.Farm L10N(this Blueprint.Farm record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Farm[record.ID];
    }

    public static Blueprint.L10N.Fish L10N(this Blueprint.Fish record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Fish[record.ID];
    }

    public static Blueprint.L10N.Furniture L10N(this Blueprint.Furniture record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Furniture[record.ID];
    }

    public static Blueprint.L10N.FurnitureCollection L10N(this Blueprint.FurnitureCollection record)
    {
        return BlueprintStorage.Instance.Tables.L10N.FurnitureCollection[record.ID];
    }

    public static Blueprint.L10N.GachaPeriodTicketShop L10N(this Blueprint.GachaPeriodTicketShop record)
    {
        // Keyed by GachaPeriodTicketShopID.
        return BlueprintStorage.Instance.Tables.L10N.GachaPeriodTicketShop[record.GachaPeriodTicketShopID];
    }

    public static Blueprint.L10N.House L10N(this Blueprint.House record)
    {
        return BlueprintStorage.Instance.Tables.L10N.House[record.ID];
    }

    public static Blueprint.L10N.Laboratory L10N(this Blueprint.Laboratory record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Laboratory[record.ID];
    }

    public static Blueprint.L10N.Livestock L10N(this Blueprint.Livestock record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Livestock[record.ID];
    }

    public static Blueprint.L10N.Mail L10N(this Blueprint.Mail record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Mail[record.ID];
    }

    public static Blueprint.L10N.Npc L10N(this Blueprint.Npc record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Npc[record.ID];
    }

    public static Blueprint.L10N.Ranch L10N(this Blueprint.Ranch record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Ranch[record.ID];
    }

    public static Blueprint.L10N.Shellfish L10N(this Blueprint.Shellfish record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Shellfish[record.ID];
    }

    public static Blueprint.L10N.Shop L10N(this Blueprint.Shop record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Shop[record.ID];
    }

    public static Blueprint.L10N.SlotBuilding L10N(this Blueprint.SlotBuilding record)
    {
        return BlueprintStorage.Instance.Tables.L10N.SlotBuilding[record.ID];
    }

    public static Blueprint.L10N.Specialty L10N(this Blueprint.Specialty record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Specialty[record.ID];
    }

    public static Blueprint.L10N.Stuff L10N(this Blueprint.Stuff record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Stuff[record.ID];
    }

    public static Blueprint.L10N.ThemeShop L10N(this Blueprint.ThemeShop record)
    {
        return BlueprintStorage.Instance.Tables.L10N.ThemeShop[record.ID];
    }

    public static Blueprint.L10N.Ticket L10N(this Blueprint.Ticket record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Ticket[record.ID];
    }

    public static Blueprint.L10N.TimeOrder L10N(this Blueprint.TimeOrder record)
    {
        return BlueprintStorage.Instance.Tables.L10N.TimeOrder[record.ID];
    }

    public static Blueprint.L10N.Tree L10N(this Blueprint.Tree record)
    {
        return BlueprintStorage.Instance.Tables.L10N.Tree[record.ID];
    }

    public static Blueprint.L10N.WareHouse L10N(this Blueprint.WareHouse record)
    {
        return BlueprintStorage.Instance.Tables.L10N.WareHouse[record.ID];
    }

    /// <summary>
    /// The key of a record that does not hold its own key: found by looking for it in its table.
    /// </summary>
    static int KeyOf<T>(Dictionary<int, T> records, T record) where T : class
    {
        // With T constrained to class, == here is reference equality. Only the stored object
        // itself matches, never an equal copy, and the scan takes one step per table entry.
        foreach (var item in records)
        {
            if (item.Value == record)
                return item.Key;
        }
        // 0 for a record the table does not hold.
        return 0;
    }
}
