/*
 * Runs the beauty shop screen. Enter switches the camera and widgets and saves three values: the
 * camera yaw, the player's facing and the chair mesh's yaw. Leave restores the yaw and the facing.
 * Horizontal drags turn the player and move a target yaw for the chair mesh, and Update eases the
 * mesh toward that target every frame. Update and Leave use chairMesh and playerCharacter, so they
 * depend on Enter having run first.
 */
using UnityEngine;

public class UIStateBeautyShop : UIStateBase
{
	private float currentYaw;

	private Vector3 lastTouchPos;

	private PlayerCharacter playerCharacter;

	private float playerAngle;

	/// <summary>
	/// Child named "m" of the shop's chair. Update rotates it, and Leave zeroes its local rotation.
	/// </summary>
	private Transform chairMesh;

	/// <summary>
	/// Target yaw for the chair mesh in degrees. Drags add to it, and Update moves the mesh toward
	/// it.
	/// </summary>
	private float chairMeshAngle;

	public UIStateBeautyShop()
		: base(UIState.BeautyShop)
	{
	}

	public override bool HasCameraStateControl()
	{
		return true;
	}

	public override void Enter()
	{
		base.Enter();
		GameManager.Scene.TownCamera.GetComponent<PlayerCamera>().ChangeState(new CameraStateBeautyShop());
		ManagerBase<WidgetManager>.Instance.HideWidget("Dialog Widget");
		ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget").ShrinkBottom(true);
		ManagerBase<UIManager>.Instance.HideSideWidgets(false, false);
		ManagerBase<WidgetManager>.Instance.ShowWidget("Beauty Shop Widget");
		ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Pop-UP", 0.5f, false);
		ManagerBase<DialogManager>.Instance.ResetRangeEvents();
		ManagerBase<WorldEventManager>.Instance.SendEvent(E_WORLD_EVENT.UI_STATE_BEAUTYSHOP_ENTER, new object[0]);
		currentYaw = GameManager.Scene.CameraController.currentSetting.yaw.value;
		playerCharacter = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		playerAngle = playerCharacter.targetAngle;
		BeautyShopInteriorController beautyShopInteriorController = ManagerBase<InteriorManager>.Instance.FindController<BeautyShopInteriorController>();
		BeautyShopChair beautyShopChair = beautyShopInteriorController.GetGameObject().transform.GetComponentInChildren<BeautyShopChair>();
		chairMesh = GOHelper.FindChild(beautyShopChair.gameObject, "m", false).transform;
		// The target starts at the mesh's current yaw, so Update does nothing until the first
		// drag.
		chairMeshAngle = chairMesh.localEulerAngles.y;
	}

	public override void Leave()
	{
		base.Leave();
		GameManager.Scene.CameraController.currentSetting.yaw.value = currentYaw;
		// The chair returns to zero local rotation, not to the yaw read in Enter.
		chairMesh.localEulerAngles = Vector3.zero;
		playerCharacter.SetAngle(playerAngle);
		playerCharacter.ForceUpdatePhysics();
		InteriorController interiorController = ManagerBase<InteriorManager>.Instance.FindController(ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID);
		// Widget hiding, the camera change, the sound, the prop release and the leave event all
		// run only when a controller exists for the current scene's interior.
		if (interiorController != null)
		{
			IndoorBeautyShop component = interiorController.GetGameObject().GetComponent<IndoorBeautyShop>();
			component.frontWall.gameObject.SetActive(true);
			component.rearWall.gameObject.SetActive(false);
			ManagerBase<WidgetManager>.Instance.HideWidget("Beauty Shop Widget");
			GameManager.Scene.MainCamera.GetComponent<PlayerCamera>().ChangeState(new CameraStateIndoor());
			GameManager.Scene.CameraController.FlushCamera();
			ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-Pop-UP", 0.5f, false);
			ManagerBase<AvatarManager>.Instance.GetPlayerCharacter().ReleasePropAndDoAction(Vector3.zero, null, ReleasePropOptions.None);
			ManagerBase<WorldEventManager>.Instance.SendEvent(E_WORLD_EVENT.UI_STATE_BEAUTYSHOP_LEAVE, new object[0]);
		}
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		lastTouchPos = screenPos;
		return InputResult.Fallback;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		// The screen x delta is divided by 3 and negated: a 30-pixel drag to the right gives -10
		// degrees, applied to both the player and the chair.
		float num = -(screenPos.x - lastTouchPos.x) / 3f;
		playerCharacter.targetAngle += num;
		chairMeshAngle += num;
		lastTouchPos = screenPos;
		return InputResult.Fallback;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		return InputResult.OverrideAndReturn;
	}

	public override InputResult OnRotate(float delta_angle)
	{
		return InputResult.OverrideAndReturn;
	}

	public override void Update()
	{
		base.Update();
		float num = chairMesh.localEulerAngles.y;
		if (chairMeshAngle != num)
		{
			// Both angles are brought into 0..360 before lerping. LerpAngle then takes the short
			// way round, so going from 350 to 10 turns 20 degrees, not 340.
			num = (num + 360f) % 360f;
			chairMeshAngle = (chairMeshAngle + 360f) % 360f;
			// At 60 frames per second t is about 0.17, so each frame closes about a sixth of the
			// remaining gap.
			float num2 = Time.deltaTime * 10f;
			num = Mathf.LerpAngle(num, chairMeshAngle, num2);
			chairMesh.localEulerAngles = new Vector3(chairMesh.localEulerAngles.x, num, chairMesh.localEulerAngles.z);
		}
	}
}
