using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// A shellfish on a beach slot: its blueprint (null on an empty slot), its one-cell footprint and
/// whether it is ready to be collected.
/// </summary>
public class ShellfishData
{
	public ShellfishData(int slotId, GridPos gridPos)
	{
		SlotId = slotId;
		GridPos = gridPos;
		Area = new GrSize { Width = 1, Height = 1 };
		PivotOffset = new Vector2f();
		State = ShellfishState.Idle;
	}

	public int SlotId { get; private set; }
	public InstanceID InstanceID
	{
		get { return new InstanceID(IdentifierType.Shellfish, SlotId); }
	}
	public QuavaRix.Blueprint.Shellfish ShellfishRef { get; private set; }
	public GridPos GridPos { get; private set; }
	public GrSize Area { get; private set; }
	public Vector2f PivotOffset { get; private set; }
	public ShellfishState State { get; private set; }

	/// <summary>
	/// A shellfish comes up on the slot, ready to be collected; ref 0 empties the slot.
	/// </summary>
	public void SetShellfish(int shellfishRefID)
	{
		ShellfishRef = shellfishRefID != 0 ? BlueprintStorage.Instance.Tables.Shellfish[shellfishRefID] : null;
		State = ShellfishRef != null ? ShellfishState.Ready : ShellfishState.Idle;
	}
}
