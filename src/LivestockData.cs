using System;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// An animal of a ranch: which ranch and which place in it, its blueprint, and when its product
/// is ready. An animal waiting for feed has no produce time (DateTime.MaxValue).
/// </summary>
public class LivestockData
{
	public short AnimalNo { get; private set; }
	public int RanchNo { get; private set; }
	public Livestock LivestockRef { get; private set; }
	public GridPos GridPos { get; private set; }
	public DateTime ProduceAt { get; private set; }

	public void Set(short animalNo, int livestockRefID, int ranchNo, DateTime produceAt)
	{
		AnimalNo = animalNo;
		LivestockRef = BlueprintStorage.Instance.Tables.Livestock[livestockRefID];
		RanchNo = ranchNo;
		ProduceAt = produceAt;
	}

	public void SetPos(GrPos pos)
	{
		GridPos = pos.ToGridPos();
	}

	public bool IsHungry()
	{
		return ProduceAt == DateTime.MaxValue;
	}

	/// <summary>
	/// Fed and its produce time has come.
	/// </summary>
	public bool HasProduct()
	{
		return !IsHungry() && ProduceAt <= ManagerBase<NetworkManager>.Instance.Now;
	}
}
