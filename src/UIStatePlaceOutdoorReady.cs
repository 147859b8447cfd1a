using UnityEngine;

/// <summary>
/// The town's decorating mode before anything is picked: the prop list ("PropSelect Widget") shows,
/// a drag pans the camera, and picking a prop from the list goes on to placing it.
/// </summary>
public class UIStatePlaceOutdoorReady : UIStatePlaceBase
{
	public const string PropSelectWidgetID = "PropSelect Widget";

	public UIStatePlaceOutdoorReady(bool buttonMode = false)
		: base(UIState.PlaceOutdoorReady, buttonMode)
	{
	}

	public override void Enter()
	{
		base.Enter();
		ManagerBase<WidgetManager>.Instance.ShowWidget(PropSelectWidgetID);
		ManagerBase<InputManager>.Instance.SetParams(null, GetMaxTouchDistance(), GetTouchLayerMask());
	}

	public override void Leave()
	{
		ManagerBase<WidgetManager>.Instance.HideWidget(PropSelectWidgetID);
		base.Leave();
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		GameManager.Scene.CameraController.StopCamera();
		return InputResult.Override;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		DragCamera(screenPos);
		return InputResult.Override;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		return InputResult.Override;
	}
}
