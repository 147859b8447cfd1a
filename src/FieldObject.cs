/// <summary>
/// A physical object that stands on the outdoor field (shells, flowers, sites, props).
/// </summary>
public class FieldObject : PhysicalObject
{
	protected override void Awake()
	{
		base.Awake();
		isOutdoor = true;
	}
}
