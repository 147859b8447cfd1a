using System.Collections;

/// <summary>
/// The house of the town shown: the button goes in. The screen fades out, and once it is covered
/// VisitHouseJob puts the player in the house's interior; its exit (Warp) leads out again.
/// </summary>
public class HouseActionEnter : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.BuildingEnter; }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<DataManager>.Instance.IsOutdoor();
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		SceneHelper.GetSceneTransition().FadeOut(SceneTransitionMode.Wait_EnterBuilding, false);
		JobHelper.Push(Enter(EnterJob()));
	}

	/// <summary>
	/// The job that puts the player inside (another building's enter gives its own).
	/// </summary>
	protected virtual IJob EnterJob()
	{
		return new VisitHouseJob(false);
	}

	private static IEnumerator Enter(IJob job)
	{
		while (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Transition)
		{
			yield return null;
		}
		yield return job.Do();
	}
}
