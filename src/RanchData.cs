/*
 * Holds one ranch's server state. The data is filled through Set, SetPos and SetState, because the
 * property setters are private, and the class answers questions about it. The build checks compare
 * BuildAt with the network clock, so their answers change over time without any call. IsFull reads
 * the blueprint, so Set must run first.
 */
using System;
using System.Collections.Generic;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

/// <summary>
/// A ranch of the town: where it stands, its build state and the livestock it keeps.
/// </summary>
public class RanchData : ILockable
{
    public RanchData()
    {
        Livestocks = new List<LivestockData>();
    }

    public long RanchID { get; private set; }
    public Blueprint.Ranch RanchRef { get; private set; }
    public GridPos GridPos { get; private set; }
    public Blueprint.Direction Direction { get; private set; }
    public DateTime BuildAt { get; private set; }
    public RanchState RanchState { get; private set; }
    public RanchBuildState BuildState { get; set; }
    public List<LivestockData> Livestocks { get; private set; }
    public bool Locked { get; private set; }

    public void Set(long ranchID, int ranchRefID)
    {
        RanchID = ranchID;
        // The blueprint row comes from the shared table by its ref id, and RanchRef stays null
        // until this runs.
        RanchRef = BlueprintStorage.Instance.Tables.Ranch[ranchRefID];
    }

    public void SetPos(GrPos pos, Blueprint.Direction direction)
    {
        GridPos = pos.ToGridPos();
        Direction = direction;
    }

    public void SetState(RanchState state, DateTime buildAt)
    {
        RanchState = state;
        BuildAt = buildAt;
    }

    public bool IsWaitForBuild()
    {
        // For a non-Normal ranch, the two build checks split on BuildAt. With BuildAt at 10:00,
        // 9:59 still counts as waiting and 10:00 exactly counts as ready to complete. A Normal
        // ranch answers false to both.
        return RanchState != RanchState.Normal && BuildAt > NetworkManager.Instance.Now;
    }

    public bool IsWaitForBuildComplete()
    {
        return RanchState != RanchState.Normal && BuildAt <= NetworkManager.Instance.Now;
    }

    /// <summary>
    /// Full when it keeps as many animals as its blueprint allows.
    /// </summary>
    public bool IsFull()
    {
        // The check uses >=, so a count past the cap, or a cap of 0, still reads full.
        return Livestocks.Count >= RanchRef.MaxLivestockQty;
    }

    public LivestockData FindLivestock(Predicate<LivestockData> match)
    {
        return Livestocks.Find(match);
    }

    public List<LivestockData> FindLivestocks(Predicate<LivestockData> match)
    {
        return Livestocks.FindAll(match);
    }

    public void Lock(bool locked)
    {
        Locked = locked;
    }

    public bool IsLocked()
    {
        return Locked;
    }
}
