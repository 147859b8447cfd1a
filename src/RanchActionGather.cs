using System.Collections.Generic;
using QuavaRix;

/// <summary>
/// A ranch of the player's own town whose livestock have their product ready: the button is
/// dragged onto the ranch, and letting go collects every ready product into storage.
/// </summary>
public class RanchActionGather : RanchActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.RanchGather; }
	}

	protected override bool Picks(LivestockData livestock)
	{
		return livestock.HasProduct();
	}

	protected override void Send(RanchController ranch, List<RanchLiveStock> targets, List<LivestockData> picked)
	{
		// How many products of each livestock kind are collected.
		Dictionary<int, int> qtys = new Dictionary<int, int>();
		foreach (LivestockData livestock in picked)
		{
			int count;
			qtys.TryGetValue(livestock.LivestockRef.ID, out count);
			qtys[livestock.LivestockRef.ID] = count + 1;
		}
		NetworkHelper.SendLivestockProductCollect(new AssetBasketData(), targets, qtys, result => { ranch.Locked = false; });
	}
}
