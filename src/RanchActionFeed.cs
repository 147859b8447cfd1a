using System;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// A ranch of the player's own town with hungry livestock: the button is dragged onto the ranch,
/// and letting go feeds its hungry animals (the feed leaves the barn, the product timers run).
/// The feed is counted as the seeds are (UIStateCropSeed): one an animal, as many animals as the
/// barn holds feed for; with none held, one feed is bought with crystals for the first animal.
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
		int feedRef = FeedRef(ranch.GetData().RanchRef.Type);
		int held = DataHelper.GetStorage(StuffType.Barn).FindItemByRefID(feedRef);
		if (held == 0)
		{
			ManagerBase<WidgetManager>.Instance.CrystalPayment("CrystalPayment_LackGoods", new MaterialItem { ItemRef = feedRef, Count = 1 }, 0, 0,
				GOAction.New(ranch.GetGameObject()).OnLive(() => Feed(ranch, feedRef, targets.GetRange(0, 1))),
				GOAction.New(ranch.GetGameObject()).OnLive(() => { ranch.Locked = false; }));
			return;
		}
		Feed(ranch, feedRef, targets.GetRange(0, Math.Min(held, targets.Count)));
	}

	static void Feed(RanchController ranch, int feedRef, List<RanchLiveStock> fed)
	{
		AssetBasketData basket = new AssetBasketData();
		Stuff feed = BlueprintStorage.Instance.Tables.Stuff[feedRef];
		ManagerBase<AssetChangesetManager>.Instance.EnqueueConsumeEffectStuffInField(basket, ranch.GetGameObject(), feed, -fed.Count, 0);
		NetworkHelper.SendLivestockFeedPut(basket, ranch.GetData().RanchRef.ID, fed, () => { ranch.Locked = false; });
	}

	/// <summary>The feed of a ranch's kind (GameConfig's ItemRefID_*Feed).</summary>
	static int FeedRef(RanchType type)
	{
		switch (type)
		{
			case RanchType.Milk:
				return GameConfig.ItemRefID_CowFeed;
			case RanchType.Pork:
				return GameConfig.ItemRefID_PigFeed;
			default:
				return GameConfig.ItemRefID_ChickenFeed;
		}
	}
}
