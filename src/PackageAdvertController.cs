/// <summary>
/// The advert package that the town drops on a free cell.
/// </summary>
public class PackageAdvertController : AdvertController<FieldObject>
{
	public PackageAdvertController(GridPos gridPos)
		: base(IdentifierType.PackageAdvert, "PackageAdvert", gridPos)
	{
	}
}
