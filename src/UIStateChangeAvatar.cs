/*
 * Runs the avatar change screen. Enter forces the player to drop any prop, stops path movement
 * once that is done, moves the camera and shows the change widget. Horizontal drags turn the
 * player.
 */
using UnityEngine;

public class UIStateChangeAvatar : UIStateBase
{
	private Vector3 lastTouchPos;

	public UIStateChangeAvatar()
		: base(UIState.ChangeAvatar)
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
		// The stop-path delegate is the action run by the release, which is sent with sync and
		// made mandatory.
		playerCharacter.ReleasePropAndDoAction(Vector3.zero, delegate
		{
			playerCharacter.StopPathMove(false);
		}, ReleasePropOptions.SendSync | ReleasePropOptions.MandatoryRelease);
		GameManager.Scene.TownCamera.GetComponent<PlayerCamera>().ChangeState(new CameraStateMyCostume());
		ManagerBase<WidgetManager>.Instance.HideWidget("Dialog Widget");
		ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget").ShrinkAll();
		ManagerBase<UIManager>.Instance.HideSideWidgets(false, false);
		ManagerBase<WidgetManager>.Instance.ShowWidget("Avatar Change Widget");
		ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Pop-UP", 0.5f, false);
		ManagerBase<DialogManager>.Instance.ResetRangeEvents();
	}

	public override void Leave()
	{
		base.Leave();
		ManagerBase<WidgetManager>.Instance.HideWidget("Avatar Change Widget");
		ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Pop-UP", 0.5f, false);
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		lastTouchPos = screenPos;
		return InputResult.Fallback;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		// Only x movement counts. The player turns by minus a third of it, so dragging 15 pixels
		// left adds 5 degrees.
		float num = screenPos.x - lastTouchPos.x;
		PlayerCharacter playerCharacter = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		// A missing player skips the turn, but lastTouchPos is still updated.
		if (playerCharacter != null)
		{
			playerCharacter.targetAngle -= num / 3f;
		}
		lastTouchPos = screenPos;
		return InputResult.Fallback;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		return InputResult.Fallback;
	}
}
