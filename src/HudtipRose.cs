/*
 * A tooltip for rose gifts. A real-time one-second loop enables its button until the player is in
 * their own town. The gift action requires being outdoors. It then opens the rose gift writer on a
 * free droppable tile below PosyCountMax, alerts when that cap is reached, and otherwise opens the
 * guide in Posy mode.
 */
using UnityEngine;
using QuavaRix.Blueprint;

public class HudtipRose : PopupBaseTooltip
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
		StartCoroutine(UpdateRose());
	}

	System.Collections.IEnumerator UpdateRose()
	{
		while (!ManagerBase<DataManager>.Instance.IsInMyTown())
		{
			if (!ManagerBase<DataManager>.Instance.IsInMyTown())
			{
				viewTransform.Find("Frame/Button").GetComponent<TButtonEnabler>().enableButton = true;
			}

			yield return new WaitForSecondsRealtime(1f);
		}
	}

	public void OnClickGift()
	{
		Hide();

		// Indoors, an alert is shown and nothing else happens; the tooltip was already hidden
		// above.
		if (!ManagerBase<DataManager>.Instance.IsOutdoor())
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "RoseGift_Warning_2");
			return;
		}

		PlayerCharacter plyr = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		Grid grid = plyr.currentGrid;
		if (grid != null && grid.TestGridAttribute(GridAttributes.Droppable) && !grid.HasOccupant())
		{
			if (ManagerBase<DataManager>.Instance.GetPosiesCount() >= BlueprintStorage.Instance.GetConstantInt(ConstantType.PosyCountMax))
			{
				ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "RoseGift_Warning_Full");
			}
			else
			{
				ManagerBase<UIManager>.Instance.ChangeToGUIView<RoseGiftWidget>("Rose Gift Widget", GUIViewOption.Default, (widget) =>
				{
					widget.SetWriteMode();
				});
			}
		}
		else if (ManagerBase<DataManager>.Instance.GetPosiesCount() >= BlueprintStorage.Instance.GetConstantInt(ConstantType.PosyCountMax))
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "RoseGift_Warning_Full");
		}
		else
		{
			ManagerBase<UIManager>.Instance.ChangeToGUIView<LetterGuideWidget>("Letter Guide Widget", GUIViewOption.Default, (widget) =>
			{
				widget.SetMode(UILetterType.Posy);
			});
		}
	}
}
