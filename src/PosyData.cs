/*
 * Stores a posy's ids, count and grid position; SetPos converts a QuavaRix GrPos through
 * ToGridPos, and IsOutdoor always returns true.
 */
using UnityEngine;
using QuavaRix;

public class PosyData
{
    public long PosyID { get; set; }
    public int RefID { get; set; }
    public int PosyCount { get; set; }
    public bool IsOutdoor { get { return true; } }
    public GridPos GridPos { get; set; }

    public void Set(long posyID, int refID)
    {
        this.PosyID = posyID;
        this.RefID = refID;
    }

    public void SetPos(QuavaRix.GrPos pos)
    {
        this.GridPos = pos.ToGridPos();
    }
}
