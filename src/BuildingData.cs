using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// What every building of a town shares: its instance id, the id of its interior, where it stands
/// and which way it faces, the music played inside and its construction state. It is locked
/// while a request on it is under way.
/// </summary>
public class BuildingData : ILockable
{
    public InstanceID BuildingId { get; private set; }
    public InstanceID InteriorId { get; private set; }
    public GridPos GridPos { get; private set; }
    public Direction Direction { get; private set; }
    public string BGM { get; protected set; }
    public BuildingBuildState BuildState { get; set; }
    public bool Locked { get; private set; }

    public InstanceID ID
    {
        get { return BuildingId; }
    }

    public void Set(InstanceID buildingId, InstanceID interiorId, GrPos pos, Direction direction)
    {
        BuildingId = buildingId;
        InteriorId = interiorId;
        GridPos = pos.ToGridPos();
        Direction = direction;
    }

    public void SetPos(GrPos pos, Direction direction)
    {
        GridPos = pos.ToGridPos();
        Direction = direction;
    }

    /// <summary>
    /// The interior keeps the kind of the interior id and takes the new ref id.
    /// </summary>
    public void SetInteriorId(int interiorRefID)
    {
        InteriorId = new InstanceID(InteriorId.idType, interiorRefID);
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
