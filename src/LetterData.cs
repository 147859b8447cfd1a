/*
 * Holds one letter's number, state, removal time and grid cell; Set never touches the cell, so it
 * keeps its default until SetPos runs.
 */
using System;
using QuavaRix;

/// <summary>
/// A letter lying in the town until RemoveAt.
/// </summary>
public class LetterData
{
    public long LetterNo { get; private set; }
    public LetterState State { get; set; }
    public DateTime RemoveAt { get; set; }
    public GridPos GridPos { get; private set; }
    /// <summary>
    /// Constant: no letter is ever indoors.
    /// </summary>
    public bool IsOutdoor { get { return true; } }

    public void Set(long letterNo, LetterState state, DateTime removeAt)
    {
        LetterNo = letterNo;
        State = state;
        RemoveAt = removeAt;
    }

    public void SetPos(GrPos pos)
    {
        GridPos = pos.ToGridPos();
    }
}
