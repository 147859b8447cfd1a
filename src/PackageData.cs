/*
 * Records one outdoor package: its id, state, item state, removal time and grid position. Set
 * fills everything except the position, which SetPos converts from the protocol's position type.
 */
using System;
using QuavaRix;
using QuavaRix.Blueprint;

public class PackageData
{
    public PackageData() { }

    public long PackageID { get; private set; }
    /// <summary>
    /// Always true, so every package is treated as outdoor.
    /// </summary>
    public bool IsOutdoor { get { return true; } }
    public GridPos GridPos { get; private set; }
    public QuavaRix.PackageState State { get; set; }
    public PackageItemState ItemState { get; set; }
    public DateTime RemoveAt { get; set; }

    public void Set(long packageID, QuavaRix.PackageState state, QuavaRix.PackageItemState itemState, DateTime removeAt)
    {
        PackageID = packageID;
        State = state;
        RemoveAt = removeAt;
        ItemState = itemState;
    }

    /// <summary>
    /// The grid position is kept in the converted GridPos form rather than the protocol value that
    /// was passed in.
    /// </summary>
    public void SetPos(QuavaRix.GrPos pos)
    {
        GridPos = pos.ToGridPos();
    }
}
