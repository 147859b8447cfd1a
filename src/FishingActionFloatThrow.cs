using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// The sea or the river, where a float is cast: the button walks the player to the water and opens
/// the fishing rod widget there, whose floats are dragged onto the water (FishingFloatThrowDrag).
/// </summary>
public class FishingActionFloatThrow : TargetActionBase
{
	public FishHabitat habitat;

	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.FloatThrow; }
	}

	public override int LevLimit
	{
		get { return BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.Fishing); }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<DataManager>.Instance.IsInMyTown();
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		PlayerHelper.GetPlayer().DoFishing(GameManager.Scene.CameraController, transform.position);
	}
}
