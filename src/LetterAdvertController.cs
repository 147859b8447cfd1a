using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The advert letter box that the town drops on a free cell; there is one, under AdvertNo.
/// </summary>
public class LetterAdvertController : OutdoorGridObjectController
{
	public const long AdvertNo = 77778;

	public LetterAdvertController(GridPos gridPos)
	{
		instanceID = new InstanceID(IdentifierType.LetterAdvert, AdvertNo);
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
		LoadObject<LetterAdvertObject>(E_BUNDLE_TYPE.Prop, -1, "LetterAdvert", 0);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
	}
}
