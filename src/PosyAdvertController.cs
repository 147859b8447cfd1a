using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The advert flower that the town drops on a free cell; there is one, under AdvertNo.
/// </summary>
public class PosyAdvertController : OutdoorGridObjectController
{
	public const long AdvertNo = 77778;

	public PosyAdvertController(GridPos gridPos)
	{
		instanceID = new InstanceID(IdentifierType.PosyAdvert, AdvertNo);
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
		LoadObject<FieldObject>(E_BUNDLE_TYPE.Prop, -1, "PosyAdvert", 0);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
	}
}
