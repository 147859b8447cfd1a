/*
 * A tooltip for packages. While the player is outside their own town, a real-time one-second loop
 * keeps the write button enabled. Writing requires the player to be outdoors. It then opens the
 * package writer on a free droppable tile below the package cap, alerts when the cap is reached,
 * and otherwise opens the guide in Package mode.
 */
using UnityEngine;
using QuavaRix.Blueprint;

public class HudtipPackage : PopupBaseTooltip
{
	protected override void Start()
	{
		base.Start();

		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnBeginExpand()
	{
		ManagerBase<WidgetManager>.Instance.ShowBackscreen(NGUITools.FindInParents<UIPanel>(gameObject), GOAction.New(gameObject).OnLive(() =>
		{
			Hide();
		}));
	}

	protected override void OnBeginShrink()
	{
		ManagerBase<WidgetManager>.Instance.HideBackscreen();
	}

	protected override void OnUpdateView()
	{
		StartCoroutine(UpdatePackage());
	}

	System.Collections.IEnumerator UpdatePackage()
	{
		while (!ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			if (!ManagerBase<DataManager>.Instance.IsInMyTown())
			{
				viewTransform.Find("Frame/WriteButton").GetComponent<TButtonEnabler>().enableButton = true;
			}

			yield return new WaitForSecondsRealtime(1f);
		}
	}

	public void OnClickWrite()
	{
		// Hides the tooltip before any check, so every outcome starts with it closed.
		Hide();

		if (!ManagerBase<DataManager>.Instance.IsOutdoor())
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_CannotDropPackageInBuilding");
			return;
		}

		PlayerCharacter plyr = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		Grid grid = plyr.currentGrid;
		// Here the PackageCountMax cap is checked on both paths. A full town gets the same alert
		// whether or not the tile is droppable, and only below the cap does an unsuitable tile
		// lead to the guide.
		if (grid != null && grid.TestGridAttribute(GridAttributes.Droppable) && !grid.HasOccupant())
		{
			if (ManagerBase<DataManager>.Instance.GetPackageCount() >= BlueprintStorage.Instance.GetConstantInt(ConstantType.PackageCountMax))
			{
				ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "HudParcel_Warning_Full");
			}
			else
			{
				ManagerBase<UIManager>.Instance.ChangeToGUIView<PackageWidget>("Package Widget", GUIViewOption.Default, (widget) =>
				{
					widget.SetWriteMode();
				});
			}

		}
		else if (ManagerBase<DataManager>.Instance.GetPackageCount() >= BlueprintStorage.Instance.GetConstantInt(ConstantType.PackageCountMax))
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "HudParcel_Warning_Full");
		}
		else
		{
			ManagerBase<UIManager>.Instance.ChangeToGUIView<LetterGuideWidget>("Letter Guide Widget", GUIViewOption.Default, (widget) =>
			{
				widget.SetMode(UILetterType.Package);
			});
		}
	}
}
