using System;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// A specialty maker in the field: its grade's blueprint, where it stands, the product it is
/// making and until when, and the helper (hander) who works it and whom it accepts.
/// </summary>
public class SpecialtyMakerData
{
	public long SpecialtyMakerID { get; private set; }
	public Specialty SpecialtyMakerRef { get; private set; }
	public GridPos GridPos { get; private set; }
	public Direction Direction { get; private set; }
	public int ProductRef { get; private set; }
	public DateTime FinishAt { get; private set; }
	public long HanderId { get; private set; }
	public bool HanderAccept { get; private set; }
	public SpecialtyMakerHanderTargetType HanderTargetType { get; private set; }

	public void Set(long specialtyMakerID, int specialtyRefID)
	{
		SpecialtyMakerID = specialtyMakerID;
		SpecialtyMakerRef = BlueprintStorage.Instance.Tables.Specialty[specialtyRefID];
	}

	public void SetPos(GrPos pos, Direction direction)
	{
		GridPos = pos.ToGridPos();
		Direction = direction;
	}

	public void SetProduct(int productRef, DateTime finishAt)
	{
		ProductRef = productRef;
		FinishAt = finishAt;
	}

	public void SetHander(long handerId, bool accept, SpecialtyMakerHanderTargetType targetType)
	{
		HanderId = handerId;
		HanderAccept = accept;
		HanderTargetType = targetType;
	}
}
