/*
 * Toggles whether all furniture is shown, through the furniture manager, and ignores clicks in
 * tutorial mode.
 */
using UnityEngine;

public class FurnitureOnOffButton : WidgetBase
{
	public UISprite icon;
	private bool hideMode = false;
	private const string showIcon = "ShowFuniture";
	private const string hideIcon = "HideFuniture";

	protected override void Start()
	{
		this.hideMode = false;
		this.ChangeViewMode();
	}

	private void ChangeViewMode()
	{
		// While furniture is hidden, the button shows the "show" sprite, which offers the reverse
		// action.
		this.icon.spriteName = this.hideMode ? showIcon : hideIcon;
	}

	public void OnClickButton()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode()) return;

		this.hideMode = !this.hideMode;
		this.ChangeViewMode();

		if (this.hideMode)
		{
			ManagerBase<FurnitureManager>.Instance.HideAllFurniture();
		}
		else
		{
			ManagerBase<FurnitureManager>.Instance.ShowAllFurniture();
		}
	}

	void OnNavigateBack()
	{
		this.Hide();
	}
}
