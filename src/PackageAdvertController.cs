using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The advert package that the town drops on a free cell; there is one, under AdvertNo.
/// </summary>
public class PackageAdvertController : OutdoorGridObjectController
{
	public const long AdvertNo = 77778;

	public PackageAdvertController(GridPos gridPos)
	{
		instanceID = new InstanceID(IdentifierType.PackageAdvert, AdvertNo);
		pData = new PosLogicData(true, gridPos, Direction.South);
		pData.SetSizeOffset(new GrSize { Width = 1, Height = 1 }, new Vector2f());
		Spawn();
	}

	protected override GridOccupants Occupant
	{
		get { return GridOccupants.Relic; }
	}

	protected override void OnLoad()
	{
		LoadObject<FieldObject>(E_BUNDLE_TYPE.Prop, -1, "PackageAdvert", 0);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
	}
}
