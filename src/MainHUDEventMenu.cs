using UnityEngine;

/// <summary>
/// Event buttons of the HUD: the pond fishing contest button shows while the town holds a contest
/// or keeps a reward for the player, with its reward mark when the reward waits.
/// </summary>
public class MainHUDEventMenu : MonoBehaviour {

	public enum PondFishingViewState {
		None,
		Playing,
		Rewardable,
	}

	private PondFishingViewState pondFishingState = PondFishingViewState.None;

	private void OnEnable() {
		UpdatePondFishingButton(true);
	}

	private void Update() {
		UpdatePondFishingButton(false);
	}

	public PondFishingViewState GetCurrentPondFishingState() {
		TownData town = DataManager.Instance.GetTown();
		if (town == null) {
			return PondFishingViewState.None;
		}
		if (town.FishingContestJoinState == TownData.PondFishingContestJoinState.HasReward) {
			return PondFishingViewState.Rewardable;
		}
		if (town.IsPondFishingStarted()) {
			return PondFishingViewState.Playing;
		}
		return PondFishingViewState.None;
	}

	private void UpdatePondFishingButton(bool force) {
		PondFishingViewState state = GetCurrentPondFishingState();
		if (!force && state == pondFishingState) {
			return;
		}
		pondFishingState = state;

		Transform button = GetPondFishingTarget();
		button.gameObject.SetActive(state != PondFishingViewState.None);
		button.Find("Reward").gameObject.SetActive(state == PondFishingViewState.Rewardable);
	}

	public Transform GetPondFishingTarget() {
		return transform.Find("RUnsafe/H/PondFishing");
	}
}
