/// <summary>
/// The player's aquarium: once its fish have made coins (the reward the server last told), the
/// button collects them (AquariumFishRewardCollectReq).
/// </summary>
public class AquariumActionReward : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.AquariumReward; }
	}

	protected override bool IsAvailable()
	{
		AquariumData aquarium = ManagerBase<DataManager>.Instance.GetBuilding<AquariumData>();
		return ManagerBase<DataManager>.Instance.IsInMyTown() && aquarium != null
			&& aquarium.InteriorData.FishReward != null && aquarium.InteriorData.FishReward.Reward > 0;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		NetworkHelper.SendAquariumFishRewardCollect(ManagerBase<DataManager>.Instance.GetBuilding<AquariumData>().InteriorData.FishReward.Reward, transform);
	}
}
