using QuavaRix.Blueprint;

/// <summary>
/// A tank of a resident's aquarium: the button feeds its fish with one of the player's feeds
/// (AquariumFishFeedReq), which pays the feeder; without a feed left it is not offered, and the
/// HUD's fish feed tip tells the time to the next one.
/// </summary>
public class AquariumActionTankFeed : TargetActionBase
{
	public FishHabitat habitat;

	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.AquariumTankFeed; }
	}

	protected override bool IsAvailable()
	{
		MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		return !ManagerBase<DataManager>.Instance.IsInMyTown() && myAvatar.UpdateAquariumFeed().AquariumFishFeedCount > 0;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		NetworkHelper.SendAquariumFishFeed(habitat);
	}
}
