using QuavaRix.Blueprint;

/// <summary>
/// A closed site on a field slot: the slot's site blueprint and where it lies.
/// </summary>
public class SiteData
{
	public SiteData(int slotId)
	{
		SlotId = slotId;
		SiteRef = BlueprintStorage.Instance.Tables.Site[slotId];
	}

	public int SlotId { get; private set; }
	public Site SiteRef { get; private set; }
	public GridPos GridPos { get; set; }
	public Direction Direction { get; set; }
}
