/*
 * Keeps a client-side copy of a fishing contest's standings. SetData (called by the public
 * constructor) copies the server contest into PondFishingPlayerData entries, and SortRecord then
 * locates the local player's entry, orders each player's fish sizes largest first, orders players
 * by rank with rank 0 last, and stamps UpdatedAt. When asked, SortRecord also records how entries
 * moved in or out of the first three list positions, in topRankChanges.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using QuavaRix;

public class PondFishingPlayerData
{
    public long PlayerID { get; set; }
    public int Rank { get; set; }
    public int PrevRank { get; set; }
    public int RewardFame { get; set; }
    public string Nickname { get; set; }
    public List<int> FishSizeList { get; set; }
    public bool Rewarded { get; set; }

    /// <summary>
    /// Sums every fish size, e.g. [30, 12, 5] gives 47; FishSizeList must not be null, which
    /// SetData guarantees by substituting an empty list.
    /// </summary>
    public int GetTotalWeight()
    {
        int total = 0;
        for (int i = 0; i < FishSizeList.Count; i++)
        {
            total += FishSizeList[i];
        }

        return total;
    }
}

public class PondFishingContestData
{
    public DateTime WillCloseAt;
    public DateTime WillNextOpenAt;
    public List<PondFishingPlayerData> PlayerList;
    /// <summary>
    /// Set by SortRecord to the entry whose PlayerID matches the local avatar id, or null when the
    /// local player is not in PlayerList.
    /// </summary>
    public PondFishingPlayerData MyRecord;
    public DateTime UpdatedAt;

    /// <summary>
    /// prevRank -1 marks an entry that reached the first three positions during a SortRecord call;
    /// finalRank -1 marks one that was among the first three before sorting but not after.
    /// </summary>
    public class PondFishingRankChange
    {
        public long avatarID;
        public int prevRank;
        public int finalRank;
    }

    /// <summary>
    /// Not cleared by this class, so entries accumulate across SortRecord calls and an existing
    /// entry is updated instead of being added again.
    /// </summary>
    public List<PondFishingRankChange> topRankChanges = new List<PondFishingRankChange>();

    private PondFishingContestData()
    {

    }

    public PondFishingContestData(PondFishingContest contest)
    {
        SetData(contest);
    }

    /// <summary>
    /// Replaces PlayerList; PrevRank starts equal to Rank. FishSizeList is shared with the source
    /// contest's list, so sorting it also reorders the source; a player with no fish (an empty
    /// list is not sent) gets an empty one.
    /// </summary>
    public void SetData(PondFishingContest contest)
    {
        WillCloseAt = contest.WillCloseAt;
        WillNextOpenAt = contest.WillNextOpenAt;

        PlayerList = new List<PondFishingPlayerData>();
        if (contest.PlayerList != null)
        {
            for (int i = 0; i < contest.PlayerList.Count; i++)
            {
                PondFishingPlayer player = contest.PlayerList[i];
                PlayerList.Add(new PondFishingPlayerData()
                {
                    PlayerID = player.PlayerId,
                    Rank = player.Rank,
                    PrevRank = player.Rank,
                    Nickname = player.Nickname,
                    FishSizeList = player.FishSizeList ?? new List<int>(),
                    RewardFame = player.RewardFame,
                    Rewarded = player.Rewarded
                });
            }
        }
    }

    /// <summary>
    /// Returns without doing anything, including leaving UpdatedAt unchanged, when PlayerList is
    /// null.
    /// </summary>
    public void SortRecord(bool trackTopRankChanges)
    {
        if (PlayerList == null)
            return;

        // find record for me.
        long myAvatarID = DataManager.Instance.GetMyAvatarID();
        MyRecord = PlayerList.Find((PondFishingPlayerData obj) =>
        {
            return obj.PlayerID == myAvatarID;
        });

        // prepare before sort
        if (trackTopRankChanges)
        {
            // Uses list positions before sorting, i.e. the order left by the previous SortRecord
            // or by SetData; each of these entries is provisionally marked as leaving (finalRank
            // -1).
            for (int i = 0; i < Math.Min(PlayerList.Count, 3); i++)
            {
                PondFishingPlayerData player = PlayerList[i];
                PondFishingRankChange rankChange = topRankChanges.Find((PondFishingRankChange obj) =>
                {
                    return obj.avatarID == player.PlayerID;
                });

                if (rankChange != null)
                {
                    rankChange.finalRank = -1;
                }
                else
                {
                    topRankChanges.Add(new PondFishingRankChange()
                    {
                        avatarID = player.PlayerID,
                        prevRank = player.PrevRank,
                        finalRank = -1
                    });
                }

                // Moves Rank into PrevRank so a later call records this rank as the previous one.
                player.PrevRank = player.Rank;
            }
        }

        // Sort fish by size
        for (int i = 0; i < PlayerList.Count; i++)
        {
            // v2 - v1 sorts largest first, e.g. [5, 30, 12] becomes [30, 12, 5].
            PlayerList[i].FishSizeList.Sort(delegate (int v1, int v2)
            {
                // Orderby by reverse
                return v2 - v1;
            });
        }

        // Rank 0 is mapped to 100 so unranked players go after ranks 1 to 99, e.g. ranks [0, 2, 1]
        // become [1, 2, 0]; List.Sort is not stable, so equal ranks may swap.
        PlayerList.Sort(delegate (PondFishingPlayerData obj1, PondFishingPlayerData obj2)
        {
            int rank1 = obj1.Rank; // 0.rank is at the end
            if (rank1 == 0)
                rank1 = 100;

            int rank2 = obj2.Rank;
            if (rank2 == 0)
                rank2 = 100;

            return rank1 - rank2;
        });

        // post process
        if (trackTopRankChanges)
        {
            // Positions after sorting: an entry still here gets its new rank as finalRank, and one
            // not yet tracked is added with prevRank -1.
            for (int i = 0; i < Math.Min(PlayerList.Count, 3); i++)
            {
                PondFishingPlayerData player = PlayerList[i];
                PondFishingRankChange rankChange = topRankChanges.Find((PondFishingRankChange obj) =>
                {
                    return obj.avatarID == player.PlayerID;
                });

                if (rankChange != null)
                {
                    rankChange.finalRank = player.Rank;
                }
                else
                {
                    topRankChanges.Add(new PondFishingRankChange()
                    {
                        avatarID = player.PlayerID,
                        prevRank = -1,
                        finalRank = player.Rank
                    });
                }

                player.PrevRank = player.Rank;
            }
        }

        // Local clock time of the last completed sort.
        UpdatedAt = DateTime.Now;
    }
}
