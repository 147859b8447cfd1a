using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// An advert that the town drops on a free cell (a letter box, a package, a flower); there is one
/// of each kind, under AdvertNo.
/// </summary>
public abstract class AdvertController<TObject> : OutdoorGridObjectController where TObject : PhysicalObject
{
	public const long AdvertNo = 77778;

	readonly string prefabName;

	protected AdvertController(IdentifierType idType, string prefabName, GridPos gridPos)
	{
		this.prefabName = prefabName;
		instanceID = new InstanceID(idType, AdvertNo);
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
		LoadObject<TObject>(E_BUNDLE_TYPE.Prop, -1, prefabName, 0);
		GOHelper.GetComponent<TraitTouchable>(physicalObject.gameObject);
	}
}
