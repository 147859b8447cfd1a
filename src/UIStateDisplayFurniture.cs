/*
 * Previews a shop display item. Enter shows the display widget with the item. For flooring or
 * wallpaper only, it also builds a copy of the player's house interior with that covering applied
 * and a preview camera aimed at it. Leave and RemoveInterior destroy both objects. Horizontal
 * drags turn the player by a third of the x movement.
 */
using System;
using QuavaRix.Blueprint;
using UnityEngine;

public class UIStateDisplayFurniture : UIStateBase
{
	private Vector3 lastTouchPos;

	private ShopDisplay furnitureDP;

	/// <summary>
	/// interior and previewCamera stay null for item types other than flooring and wallpaper.
	/// </summary>
	private GameObject interior;

	private GameObject previewCamera;

	public UIStateDisplayFurniture(ShopDisplay furnitureDP)
		: base(UIState.DisplayFurnitre)
	{
		this.furnitureDP = furnitureDP;
	}

	public override void Enter()
	{
		base.Enter();
		ManagerBase<WidgetManager>.Instance.HideWidget("Dialog Widget");
		ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget").ShrinkBottom(true);
		ManagerBase<UIManager>.Instance.HideSideWidgets(false, false);
		this.ShowApplyDisplyItem();
		DisplayFurnitureWidget displayFurnitureWidget = ManagerBase<WidgetManager>.Instance.ShowWidget("DisplayFurniture Widget") as DisplayFurnitureWidget;
		displayFurnitureWidget.furnitureDP = this.furnitureDP;
		ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Pop-UP", 0.5f, false);
		ManagerBase<DialogManager>.Instance.ResetRangeEvents();
		ManagerBase<UIManager>.Instance.DeselectObject();
	}

	public override void Leave()
	{
		base.Leave();
		ManagerBase<WidgetManager>.Instance.HideWidget("DisplayFurniture Widget");
		ManagerBase<WidgetManager>.Instance.HideWidget("Backscreen");
		ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Pop-UP", 0.5f, false);
		UnityEngine.Object.Destroy(this.interior);
		UnityEngine.Object.Destroy(this.previewCamera);
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		this.lastTouchPos = screenPos;
		return InputResult.Fallback;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		float num = screenPos.x - this.lastTouchPos.x;
		PlayerCharacter playerCharacter = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		if (playerCharacter != null)
		{
			playerCharacter.targetAngle -= num / 3f;
		}
		this.lastTouchPos = screenPos;
		return InputResult.Fallback;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		return InputResult.Fallback;
	}

	/// <summary>
	/// Destroys the preview objects while the state stays active.
	/// </summary>
	public void RemoveInterior()
	{
		UnityEngine.Object.Destroy(this.interior);
		UnityEngine.Object.Destroy(this.previewCamera);
	}

	private void ShowApplyDisplyItem()
	{
		Furniture furniture = BlueprintStorage.Instance.Tables.Furniture[this.furnitureDP.refId];
		// Returns with no backscreen and no interior when the item is missing or is not flooring
		// or wallpaper.
		if (furniture == null)
		{
			return;
		}
		if (furniture.Type != FurnitureType.Linoleum && furniture.Type != FurnitureType.Wallpaper)
		{
			return;
		}
		// The backscreen is shown before the house lookup, so a missing house leaves it up with no
		// interior.
		ManagerBase<WidgetManager>.Instance.ShowWidget("Backscreen");
		House house = BlueprintStorage.Instance.Tables.House[ManagerBase<DataManager>.Instance.GetMyAvatar().HouseInteriorRef];
		if (house == null)
		{
			return;
		}
		// Loads the house's interior name with "_DP" appended, or "Room_Interior_5x5_DP" when the
		// name is null. A failed load falls back to that default once.
		this.interior = ResourceHelper.CreateInterior(house.BundleNumberInterior, 0, (house.InteriorName == null) ? "Room_Interior_5x5_DP" : (house.InteriorName + "_DP"), null);
		if (this.interior == null)
		{
			this.interior = ResourceHelper.CreateInterior(house.BundleNumberInterior, 0, "Room_Interior_5x5_DP", null);
		}
		if (this.interior != null)
		{
			InteriorObject component = GOHelper.GetComponent<InteriorObject>(this.interior);
			// The copy is placed 1000 units up in its parent's space.
			component.transform.localPosition = new Vector3(0f, 1000f, 0f);
			if (furniture.Type == FurnitureType.Linoleum)
			{
				// The chosen covering is applied everywhere, and the other covering is set to
				// null.
				component.GetComponent<HouseInterior>().SetLinoleumAll(furniture.BundleNumber, furniture.Name, furniture.ID);
				component.GetComponent<HouseInterior>().SetWallpaper(null);
			}
			else if (furniture.Type == FurnitureType.Wallpaper)
			{
				component.GetComponent<HouseInterior>().SetWallpaperAll(furniture.BundleNumber, furniture.Name, furniture.ID);
				component.GetComponent<HouseInterior>().SetLinoleum(null);
			}
			// The whole copy goes onto the gui3D layer.
			GOHelper.SetLayerRecursively(this.interior, LayerDef.gui3D);
			Transform transform = component.transform.Find("CameraLookAtSocket");
			this.previewCamera = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.UtilityObject, "Furniture Preview Camera", null);
			// The camera child takes the position and rotation of the interior's
			// "CameraLookAtSocket".
			Transform transform2 = this.previewCamera.transform.Find("Camera");
			transform2.position = transform.position;
			transform2.rotation = transform.rotation;
		}
	}
}
