using UnityEngine;

/// <summary>
/// The player's closet: the camera comes close to the player, the closet ("Closet Cabinet Widget")
/// shows, and a horizontal drag turns the player to show the clothes from all sides. Closing the
/// closet goes back to the town mode.
/// </summary>
public class UIStateMyCostume : UIStateBase
{
	public const string WidgetID = "Closet Cabinet Widget";

	private Vector3 lastTouchPos;

	public UIStateMyCostume()
		: base(UIState.MyCostume)
	{
	}

	public override bool HasCameraStateControl()
	{
		return true;
	}

	public override void Enter()
	{
		base.Enter();
		PlayerCharacter playerCharacter = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		playerCharacter.ReleasePropAndDoAction(Vector3.zero, delegate
		{
			playerCharacter.StopPathMove(false);
		}, ReleasePropOptions.SendSync | ReleasePropOptions.MandatoryRelease);
		GameManager.Scene.TownCamera.GetComponent<PlayerCamera>().ChangeState(new CameraStateMyCostume());
		ManagerBase<UIManager>.Instance.DeselectObject();
		ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget").ShrinkAll();
		ManagerBase<UIManager>.Instance.HideSideWidgets(false, false);
		ManagerBase<WidgetManager>.Instance.ShowWidget(WidgetID);
		ManagerBase<DialogManager>.Instance.ResetRangeEvents();
	}

	public override void Leave()
	{
		ManagerBase<WidgetManager>.Instance.HideWidget(WidgetID);
		base.Leave();
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		this.lastTouchPos = screenPos;
		return InputResult.Override;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		PlayerCharacter playerCharacter = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		if (playerCharacter != null)
		{
			// 3 pixels of drag turn the player a degree.
			playerCharacter.targetAngle -= (screenPos.x - this.lastTouchPos.x) / 3f;
		}
		this.lastTouchPos = screenPos;
		return InputResult.Override;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		return InputResult.Override;
	}
}
