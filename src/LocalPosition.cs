using QuavaRix.Blueprint;

/// <summary>
/// Where a thing stands in a place: its logic position, height and facing, and the interior it is
/// in (InstanceID.InvalidID outdoors).
/// </summary>
public class LocalPosition
{
	public float x;
	public float y;
	public float height;
	public float angle;
	public InstanceID interiorID = InstanceID.InvalidID;
	public Direction direction;
}
