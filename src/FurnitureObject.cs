/// <summary>
/// The model of a piece of furniture; a character uses it through its action point.
/// </summary>
public class FurnitureObject : PhysicalObject
{
	public TraitPropActionPoint GetTraitPropActionPoint()
	{
		return GetComponentInChildren<TraitPropActionPoint>();
	}
}
