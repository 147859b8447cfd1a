using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// A flower (posy) lying on a cell of the field, to be picked.
/// </summary>
public class PosyController : OutdoorGridObjectController
{
	PosyData data;

	public PosyController(PosyData data)
	{
		instanceID = new InstanceID(IdentifierType.Posy, data.PosyID);
		this.data = data;
		pData = new PosLogicData(data.IsOutdoor, data.GridPos, Direction.South);
		pData.SetSizeOffset(new GrSize { Width = 1, Height = 1 }, new Vector2f());
		Spawn();
	}

	protected override GridOccupants Occupant
	{
		get { return GridOccupants.Relic; }
	}

	public PosyData GetData()
	{
		return data;
	}

	protected override void OnLoad()
	{
		LoadObject<PosyObject>(E_BUNDLE_TYPE.Prop, -1, "Posy", data.RefID);
		GOHelper.GetComponent<PosyActionSelect>(physicalObject.gameObject);
	}
}
