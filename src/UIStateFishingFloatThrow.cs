using UnityEngine;

/// <summary>
/// A float being dragged onto the water and cast: touches of the world are held back; the catch
/// shows in the fishing result state, a failed cast goes back to the town mode.
/// </summary>
public class UIStateFishingFloatThrow : UIStateBase
{
	public UIStateFishingFloatThrow()
		: base(UIState.FishingFloatThrow)
	{
	}

	public override void Enter()
	{
		base.Enter();
		ManagerBase<UIManager>.Instance.DeselectObject();
	}

	/// <summary>
	/// Casts the float: the catch (the newest fish of the keep net) is shown when the server answers.
	/// </summary>
	public void Throw(int fishingFloatRefID, QuavaRix.Blueprint.FishHabitat habitat)
	{
		PlayerHelper.GetPlayer().ChangeState(new CharacterStatePlayAnim("fishing_casting01", false), true);
		NetworkHelper.SendFishing(fishingFloatRefID, habitat, delegate
		{
			QuavaRix.FishKeepnet fish = ManagerBase<DataManager>.Instance.GetMyAvatar().Keepnet[0];
			ManagerBase<UIManager>.Instance.ChangeState(new UIStateFishingResult(fish.FishRef, fish.FishGrade, fish.FishSize));
		}, delegate
		{
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		});
	}

	public override InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		return InputResult.OverrideAndReturn;
	}

	public override InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		return InputResult.OverrideAndReturn;
	}

	public override InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		return InputResult.OverrideAndReturn;
	}
}
