/// <summary>
/// The advert flower that the town drops on a free cell.
/// </summary>
public class PosyAdvertController : AdvertController<FieldObject>
{
	public PosyAdvertController(GridPos gridPos)
		: base(IdentifierType.PosyAdvert, "PosyAdvert", gridPos)
	{
	}
}
