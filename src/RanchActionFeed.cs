using System.Collections.Generic;
using QuavaRix;

/// <summary>
/// A ranch of the player's own town with hungry livestock: the button is dragged onto the ranch,
/// and letting go feeds every hungry animal of it (the feed leaves the barn, the product timers run).
/// </summary>
public class RanchActionFeed : RanchActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.RanchFeed; }
	}

	protected override bool Picks(LivestockData livestock)
	{
		return livestock.IsHungry();
	}

	protected override void Send(RanchController ranch, List<RanchLiveStock> targets, List<LivestockData> picked)
	{
		NetworkHelper.SendLivestockFeedPut(new AssetBasketData(), ranch.GetData().RanchRef.ID, targets, () => { ranch.Locked = false; });
	}
}
