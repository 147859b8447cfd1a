using System;
using System.Collections.Generic;
using QuavaRix;

/// <summary>
/// A boat at the dock: its state and boxes as the server sent them, when it left and when its
/// reward comes, how long a trip takes, and whether the wait was skipped with crystals.
/// </summary>
public class BoatData
{
	public BoatData(Boat boat)
	{
		Set(boat);
	}

	public int BoatRef { get; private set; }
	public BoatState BoatState { get; private set; }
	public List<BoatBox> BoxList { get; private set; }
	public List<RewardItem> RewardList { get; private set; }
	public DateTime RewardAt { get; private set; }
	public DateTime DepartAt { get; set; }
	public int TradingTimeMinute { get; set; }
	public bool CoolTimeSkipped { get; set; }
	/// <summary>
	/// The boat of the tutorial, which always shows its departure.
	/// </summary>
	public bool IsTutorial { get; set; }

	/// <summary>
	/// A boat that sails with this change leaves now, for the minutes to its reward. Before it
	/// sails (and when away at login) a trip takes up to its order's longest: the BoatOrder row of
	/// the resident's level, the last row at or below it.
	/// </summary>
	public void Set(Boat boat)
	{
		if (BoatState != BoatState.SupplyDone && boat.BoatState == BoatState.SupplyDone)
		{
			DepartAt = ManagerBase<NetworkManager>.Instance.Now;
			TradingTimeMinute = (int)Math.Ceiling((boat.RewardAt - DepartAt).TotalMinutes);
		}
		else if (boat.BoatState != BoatState.SupplyDone || TradingTimeMinute == 0)
		{
			foreach (QuavaRix.Blueprint.BoatOrder order in BlueprintStorage.Instance.Tables.BoatOrder.Records.Values)
			{
				if (order.Lv <= ManagerBase<DataManager>.Instance.GetResident().Level)
					TradingTimeMinute = order.BoatRewardCoolTimeMinuteMax;
			}
		}
		BoatRef = boat.BoatRef;
		BoatState = boat.BoatState;
		BoxList = boat.BoxList ?? new List<BoatBox>();
		RewardList = boat.RewardList ?? new List<RewardItem>();
		RewardAt = boat.RewardAt;
	}
}
