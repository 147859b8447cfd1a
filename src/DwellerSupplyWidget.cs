/*
 * Runs a popup for supplying items to one box of a dweller mission. missionNo, boxNo, the box
 * (required item and count) and itemTexture are set by the caller. UpdateView finds the box in the
 * town's missions, shows supplied progress and the owned count from both storages, and sets up one
 * button per supply amount, where each button's name is that amount. A supply may first ask for
 * seed confirmation, then plays the exp effect, sends the request and refreshes from the response.
 */
using UnityEngine;

using Core;

using QuavaRix;
using QuavaRix.Blueprint;
using System.Collections.Generic;

public class DwellerSupplyWidget : PopupBaseType1
{	
	public Transform itemView;

	public Transform gage;

	public Transform buttons;

	public int missionNo;

	public int boxNo;

	public MaterialItem box;

	public Texture itemTexture;

	private DwellerMissionBox myBox;

	private int supplyedCount;

	private int myItemCount;

	private bool isRequestLock;

	protected override void Start ()
	{
		base.Start ();
		SetupViewTransform (transform.Find ("Child"));
	}

	protected override void OnUpdateView ()
	{
		itemView.Find ("Icon").GetComponent<UITexture> ().mainTexture = itemTexture;
		UpdateView ();
	}

	void UpdateView ()
	{
		// The lock is cleared on every refresh, including the one that runs as the response
		// callback.
		isRequestLock = false;

		QuavaRix.DwellerMission mission = DataManager.Instance.GetTown ().DwellerMissions.Find (
			obj => obj.MissionNo == missionNo
		);
		for (int i = 0; i < mission.MissionBoxList.Count; ++i) {
			if (mission.MissionBoxList [i].BoxNo == boxNo) {
				myBox = mission.MissionBoxList [i];
				// Supplied is required minus remaining. For example, box.Count 10 and RemainCount
				// 4 give 6, a progress value of 0.6 and the label "6/10".
				supplyedCount = box.Count - myBox.RemainCount;
			}
		}

		// Owned count is the item's total across both the stuff storage and the seed storage.
		myItemCount =  DataManager.Instance.GetMyAvatar ().StuffStorage.FindItemByRefID (box.ItemRef, null) + DataManager.Instance.GetMyAvatar ().SeedStorage.FindItemByRefID (box.ItemRef, null);
		itemView.Find ("Count").GetComponent<UILabel> ().text = myItemCount.ToString ();

		gage.GetComponent<UIProgressBar> ().value = (float) supplyedCount / (float) box.Count;
		gage.Find ("Value").GetComponent<UILabel> ().text = supplyedCount.ToString () + "/" + box.Count.ToString ();

		UpdateButtons ();
	}

	void UpdateButtons ()
	{
		if (myBox.RemainCount == 0) {
			buttons.gameObject.SetActive (false);
			transform.Find ("Child/Complete").gameObject.SetActive (true);
		} else {
			transform.Find ("Child/Complete").gameObject.SetActive (false);
			buttons.gameObject.SetActive (true);

			for (int i = 0; i < buttons.childCount; ++i) {
				Transform button = buttons.GetChild (i);
				// Button names are read as supply amounts, so a child named "5" supplies 5. A name
				// that is not a number makes int.Parse throw.
				int supplyCount = int.Parse (button.name);
				button.Find ("Button/BG").GetComponent<TButtonEnabler> ().enableButton = supplyCount <= myItemCount;
				// The exp shown is amount times the item's DwellerMissionExp. For example, 5 × 12
				// = 60.
				button.Find ("Button/Exp/Label").GetComponent<UILabel> ().text = (supplyCount * BlueprintStorage.Instance.Tables.Stuff [myBox.ItemRef].DwellerMissionExp).ToString ();
				button.Find ("Text").GetComponent<UILabel> ().text = StringUtil.GetUIString ("Dweller_Supply_Count") + " " + (supplyCount).ToString ();
				// A button larger than what remains is swapped for its check mark. For example,
				// with 3 remaining the "5" button hides and its Check shows.
				button.Find ("Button").gameObject.SetActive (myBox.RemainCount >= supplyCount);
				button.Find ("Check").gameObject.SetActive (myBox.RemainCount < supplyCount);
			}
		}
	}

	public void OnClickClose ()
	{
		Hide ();
	}

	void OnNavigateBack ()
	{
		OnClickClose ();
	}

	public void OnClickSupply (GameObject button)
	{
		if (isRequestLock) {
			return;
		}

		int supplyCount = int.Parse (button.name);

		// 모두 경작지로 보내지는 씨앗일경우
		if (DataHelper.IsEmptyCropAfterSupply (myBox.ItemRef, supplyCount)) {
			// Confirms before supplying seeds when the helper reports the fields would be left
			// empty, and sends from the confirm callback.
			WidgetManager.Instance.CropSeedConfirm (
				null, 
				new List<int> (){ myBox.ItemRef }, 
				GOAction.New ().OnAlways (() => { SendSupply (button, supplyCount); })
			);
		} else {
			SendSupply (button, supplyCount);
		}
	}

	void SendSupply (GameObject button, int supplyCount)
	{
		// Checked again because the confirm path can reach here later than the first check.
		if (isRequestLock) {
			return;
		}
		isRequestLock = true;
		Stuff requestItemRef = BlueprintStorage.Instance.Tables.Stuff [myBox.ItemRef];
		// Plays the exp effect from the button and passes its returned amount along with the
		// request.
		long exp = ManagerBase<AssetChangesetManager>.Instance.PlayRewardEffectExp (button.transform, supplyCount * requestItemRef.DwellerMissionExp);
		NetworkHelper.SendDwellerMissionBoxSupply (missionNo, boxNo, supplyCount,
			GOAction.New (gameObject).OnLive (() => {
				UpdateView ();
			}),
			0L,
			exp
		);
	}
}
