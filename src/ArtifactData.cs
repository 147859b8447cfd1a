using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

/// <summary>
/// A field decoration of the town (an artifact placed outdoors: a floor tile, fence, waterway or
/// ornament).
/// </summary>
public class ArtifactData
{
    public long FieldDecoID { get; private set; }
    public Blueprint.Artifact ArtifactRef { get; private set; }
    public GridPos GridPos { get; private set; }
    public Blueprint.Direction Direction { get; private set; }
    public bool IsOutdoor { get { return true; } }

    public void Set(long fieldDecoID, int artifactRefID)
    {
        FieldDecoID = fieldDecoID;
        ArtifactRef = BlueprintStorage.Instance.Tables.Artifact[artifactRefID];
    }

    public void SetPos(GrPos pos, Blueprint.Direction direction)
    {
        GridPos = pos.ToGridPos();
        Direction = direction;
    }
}
