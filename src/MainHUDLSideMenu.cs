using UnityEngine;

/// <summary>
/// Left-side buttons of the HUD: watering, specialty, letter, package and rose for a resident's
/// town outdoors, fish feed in a resident's aquarium; none in my own town. The dropping buttons
/// work only where the player stands on a free droppable cell.
/// </summary>
public class MainHUDLSideMenu : MonoBehaviour {

	public void ShowInMyTown(bool isHouseInterior) {
		// The water bucket and the specialty hands count and refill for visits (their tips run
		// their timers only outside the player's own town).
		GetWateringTarget().gameObject.SetActive(false);
		GetSpecialtyTarget().gameObject.SetActive(false);
		GetLetterTarget().gameObject.SetActive(false);
		GetPackageTarget().gameObject.SetActive(false);
		GetRoseTarget().gameObject.SetActive(false);
		GetFishFeedTarget().gameObject.SetActive(false);
		UpdatePosition();
	}

	public void ShowInResidentTown(bool isOutdoor, bool isAquarium) {
		GetWateringTarget().gameObject.SetActive(isOutdoor);
		GetSpecialtyTarget().gameObject.SetActive(isOutdoor);
		GetLetterTarget().gameObject.SetActive(isOutdoor);
		GetPackageTarget().gameObject.SetActive(isOutdoor);
		GetRoseTarget().gameObject.SetActive(isOutdoor);
		GetFishFeedTarget().gameObject.SetActive(isAquarium);
		UpdatePosition();

		if (isOutdoor) {
			PlayerCharacter player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
			UpdateDroppableButtons(player != null ? player.currentGrid : null);
		}
	}

	public void Hide() {
		foreach (Transform button in GetGridTarget()) {
			button.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Letters, packages and roses are dropped on the player's cell, so their buttons are enabled
	/// only while that cell is droppable and nothing stands on it.
	/// </summary>
	public void UpdateDroppableButtons(Grid grid) {
		bool droppable = grid != null && grid.TestGridAttribute(GridAttributes.Droppable) && !grid.HasOccupant();
		GetLetterTarget().GetComponent<TButtonEnabler>().enableButton = droppable;
		GetPackageTarget().GetComponent<TButtonEnabler>().enableButton = droppable;
		GetRoseTarget().GetComponent<TButtonEnabler>().enableButton = droppable;
	}

	private void UpdatePosition() {
		GetGridTarget().GetComponent<UIGrid>().Reposition();
	}

	#region GetTarget

	private Transform GetGridTarget() {
		return transform.Find("L/H/Grid");
	}

	public Transform GetWateringTarget() {
		return transform.Find("L/H/Grid/Watering");
	}

	public Transform GetSpecialtyTarget() {
		return transform.Find("L/H/Grid/Specialty");
	}

	public Transform GetLetterTarget() {
		return transform.Find("L/H/Grid/Letter");
	}

	public Transform GetPackageTarget() {
		return transform.Find("L/H/Grid/Package");
	}

	public Transform GetRoseTarget() {
		return transform.Find("L/H/Grid/Rose");
	}

	public Transform GetFishFeedTarget() {
		return transform.Find("L/H/Grid/FishFeed");
	}

	#endregion
}
