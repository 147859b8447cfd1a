using UnityEngine;

/// <summary>
/// The house's decorating mode before anything is picked: the furniture list ("Place Indoor
/// Widget") shows, a drag pans the camera, and picking a piece from the list goes on to placing it.
/// </summary>
public class UIStatePlaceIndoorReady : UIStatePlaceBase
{
	public const string PlaceIndoorWidgetID = "Place Indoor Widget";

	public UIStatePlaceIndoorReady(bool buttonMode = false)
		: base(UIState.PlaceIndoorReady, buttonMode)
	{
	}

	public override void Enter()
	{
		base.Enter();
		ManagerBase<WidgetManager>.Instance.ShowWidget(PlaceIndoorWidgetID);
		ManagerBase<InputManager>.Instance.SetParams(null, GetMaxTouchDistance(), GetTouchLayerMask());
	}

	public override void Leave()
	{
		ManagerBase<WidgetManager>.Instance.HideWidget(PlaceIndoorWidgetID);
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
