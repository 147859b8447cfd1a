/*
 * Wraps a server dweller record. The constructor copies its group ID and action state and resolves
 * its reference ID into Dweller and Npc blueprint entries; ActionTimeTick and isRequestLock are
 * plain settable values.
 */
using QuavaRix;
using QuavaRix.Blueprint;

public class DwellerData
{
    public DwellerData( QuavaRix.Dweller dweller )
    {
        this.GroupID = dweller.DwellerGroupRef;
        this.SetDweller( dweller.DwellerRef );
        this.ActionState = dweller.ActionState;
    }

    public int          GroupID     { get; private set; }
    public Npc          NpcRef      { get; private set; }
    public QuavaRix.Blueprint.Dweller       DwellerRef  { get; private set; }
    public DwellerActionState ActionState { get; set; }
    public long         ActionTimeTick { get; set; }
    public bool         isRequestLock { get; set; }

    public void SetDweller( int dwellerRefID )
    {
        // Both tables are indexed with the same dwellerRefID, so the Npc entry is the one sharing
        // the dweller's ID.
        this.DwellerRef = BlueprintStorage.Instance.Tables.Dweller[ dwellerRefID ];
        this.NpcRef     = BlueprintStorage.Instance.Tables.Npc[ dwellerRefID ];
    }
}
