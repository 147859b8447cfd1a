using System;
using System.Collections.Generic;
using QuavaRix;

/// <summary>
/// One town as its bag described it: name, relation, dwellers and their missions and orders, the
/// road shop and the pond fishing contest. ID -1 is the NPC town.
/// </summary>
public class TownData
{
    public enum PondFishingContestJoinState
    {
        NotJoined,
        Joined,
        HasReward,
    }

    public TownData(long townID)
    {
        ID = townID;
        Dwellers = new List<DwellerData>();
        DwellerMissions = new List<DwellerMission>();
        DwellerOrders = new List<DwellerOrder>();
        NpcRoadShopItems = new List<NpcTownRoadShopItem>();
    }

    public long ID { get; private set; }
    public long TownRefID { get { return ID; } }
    public string Name { get; set; }
    public DateTime TownCreatedAt { get; set; }
    public AvatarRelation AvatarRelation { get; set; }
    public TownDayNightState TownDayNightState { get; set; }
    public ChatGroupState ChatGroupState { get; set; }
    public int FieldPoint { get; set; }

    /// <summary>
    /// The level of the avatar who lives in the town on screen (waypoints open by it); 0 for a
    /// town not on screen or without a resident, such as the NPC town.
    /// </summary>
    public int Level
    {
        get
        {
            ResidentData resident = ManagerBase<DataManager>.Instance.GetResident();
            return resident != null && ManagerBase<DataManager>.Instance.GetTown() == this ? resident.Level : 0;
        }
    }
    public int FavorRef { get; set; }
    public int FavorPoint { get; set; }

    public List<DwellerData> Dwellers { get; set; }
    public short DwellerActionCapacity { get; set; }
    public List<DwellerMission> DwellerMissions { get; set; }
    public List<DwellerOrder> DwellerOrders { get; set; }

    public RoadShop RoadShop { get; set; }
    public List<NpcTownRoadShopItem> NpcRoadShopItems { get; set; }

    public PondFishingContestData FishingContest { get; private set; }
    public PondFishingContestJoinState FishingContestJoinState { get; set; }
    public AvatarPondFishingContestReward FishingContestReward { get; set; }

    /// <summary>
    /// A null contest means none is held in this town.
    /// </summary>
    public void SetPondFishingContest(PondFishingContest contest)
    {
        FishingContest = contest != null ? new PondFishingContestData(contest) : null;
    }

    /// <summary>
    /// A contest is on from the time it is set until it closes.
    /// </summary>
    public bool IsPondFishingStarted()
    {
        return FishingContest != null && FishingContest.WillCloseAt > NetworkManager.Instance.Now;
    }

    public bool IsJoinedPondFishing(long avatarID)
    {
        return IsPondFishingStarted() && FishingContest.PlayerList != null && FishingContest.PlayerList.Exists(a => a.PlayerID == avatarID);
    }
}
