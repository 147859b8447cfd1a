/*
 * Shows a countdown popup for the crop growing on the farm object this popup follows, and lets the
 * player spend crystals to finish it at once. OnUpdateView resolves the followed transform to a
 * FarmController. It shrinks at once if growth has already ended; otherwise it starts a coroutine
 * that refreshes the name, remaining time and crystal cost every second. The coroutine ends when
 * OnEndShrink sets stopCoroutine, when another farm becomes current, or when the time runs out.
 * OnClickCrystal locks the controller while the finish request is pending, and Unlock releases it
 * from the success callback.
 */
using UnityEngine;
using System;
using System.Collections;

using QuavaRix;
using QuavaRix.Blueprint;

public class CropInfoWidget : PopupBaseType0
{
	public UILabel			name;
	public UILabel			remainedTime;
	public UILabel			crystalCount;
	public TButtonEnabler	tButtonEnabler;
	
	/// <summary>
	/// Each new coroutine sets this to false, and OnEndShrink sets it to true; the loop checks it
	/// once per tick, so a running coroutine exits within a second of the shrink.
	/// </summary>
	private bool			 stopCoroutine;
	/// <summary>
	/// Each coroutine compares its own FarmData ID with this value every pass, so a coroutine
	/// started for an earlier farm ends once the popup is updated for a different one.
	/// </summary>
	private long			 currentFarmID;
	private FarmController	 farmCtrl;
	
	protected override void Awake()
	{
		base.Awake();

		// Setup Slide View
		SetupViewTransform(transform.Find("Child"));
	}
	
	protected override void OnUpdateView()
	{
		Transform targetTransform = GetComponent<TFollowObject>().Target;
		InstanceID instanceID = targetTransform.GetComponent<Identity>().instanceID;
		farmCtrl = ManagerBase<FarmManager>.Instance.FindController(instanceID);
		if (farmCtrl != null && farmCtrl.GetData() != null)
		{
			// The crystal button is usable only while no finish request is pending for this farm.
			tButtonEnabler.enableButton = !farmCtrl.Locked;
		}
		else
		{
			return;
		}
		// Growth has already finished, so there is nothing to count down.
		if (farmCtrl.GetData().GrowAt < ManagerBase<NetworkManager>.Instance.Now)
		{
			Shrink();
			return;
		}

		currentFarmID = farmCtrl.GetData().FarmID;
		StartCoroutine(UpdateViewForEverySec(farmCtrl.GetData()));
	}

	IEnumerator UpdateViewForEverySec(FarmData farmData)
	{
		stopCoroutine = false;		// For stopping coroutine.
		while (!stopCoroutine && farmData.FarmID == currentFarmID)
		{
			DateTime now = ManagerBase<NetworkManager>.Instance.Now;
			double dt = (farmData.GrowAt - now).TotalSeconds;
			// The cast truncates to whole seconds, so 0.7 s left becomes 0 and the popup shrinks
			// instead of showing an empty countdown.
			if ((int)dt > 0.0)
			{
				// If nowTime is more faster than GrowAt, Set remindedTime and CrystalCount
				crystalCount.gameObject.SetActive(true);
				crystalCount.text = DataHelper.CalcCrystalOnSkipProductionTime(farmData.GrowAt).ToString();
				name.text = farmData.CropRef.L10N().ExtName;
				remainedTime.text = StringUtil.GetFullTimeSpanString(farmData.GrowAt - now);
				// Real-time waiting keeps the one-second tick independent of Time.timeScale.
				yield return new WaitForSecondsRealtime(1.0f);
			}
			else
			{
				Shrink();
				break;
			}
		}
	}
	
	protected override void OnEndShrink()
	{
		// changes for stoping the coroutine.
		stopCoroutine = true;
	}
	
	public void OnClickCrystal()
	{
		if (!IsExpanded())
		{
			return;
		}

		// The Locked flag stops a second tap from sending another request before the first reply
		// arrives.
		if (farmCtrl.Locked == false)
		{
			farmCtrl.Locked = true;
			tButtonEnabler.enableButton = !farmCtrl.Locked;
			
			NetworkHelper.SendFarmCropFinishNow((int)farmCtrl.GetData().FarmID, farmCtrl.GetData().CropRef.ID, DataHelper.CalcCrystalOnSkipProductionTime(farmCtrl.GetData().GrowAt),
			                                    (result, id) => {
				// Unlock looks the controller up again by the returned id, so the right farm is
				// released even if the popup now shows another one.
				Unlock(id);
				ManagerBase<UIManager>.Instance.DeselectObject();
			},
			                                    () => {
				// The second callback opens the diamond shop; cancelling the shop returns the UI
				// to the basic state and clears the selection.
				DiamondShopWidget shopWidget = ManagerBase<UIManager>.Instance.ShowDiamondShopWidget() as DiamondShopWidget;
				if (shopWidget != null)
				{
					shopWidget.ackHandler = () => {
					};
					shopWidget.cancelHandler = () => {
						ManagerBase<UIManager>.Instance.ChangeToBasicState();
						ManagerBase<UIManager>.Instance.DeselectObject();
					};
				}
			});
		}
	}
	
	private void Unlock(long id)
	{
		FarmController farmCtrl = ManagerBase<FarmManager>.Instance.FindController(id);
		farmCtrl.Locked = false;
		if (farmCtrl == this.farmCtrl && tButtonEnabler != null)
		{
			// After unlocking, the button is enabled only if the farm still has a crop that is not
			// yet harvestable.
			tButtonEnabler.enableButton = farmCtrl.GetData().HasCrop() && !farmCtrl.GetData().CanHavest();
		}
	}

	private void OnNavigateBack()
	{
		ManagerBase<UIManager>.Instance.DeselectObject();
	}
}
