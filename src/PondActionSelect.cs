using UnityEngine;

/// <summary>
/// The town's pond while a fishing contest runs: the button casts at the pond's water and starts
/// the pond fishing, reeled in by hand on the Pond Fishing Reel Widget.
/// </summary>
public class PondActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.PondSelect; }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<DataManager>.Instance.GetTown().IsPondFishingStarted();
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		Pond pond = GetComponent<Pond>();
		GameObject spot = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_FishingSpot", GameManager.Scene.FXGroup.transform);
		spot.transform.position = transform.Find("WaterCollider").position;
		ManagerBase<UIManager>.Instance.ChangeState(new UIStatePondFishing(spot, pond.pondFishSpawnPoint.position, false, false));
	}
}
