using System.Collections;
using UnityEngine;

/// <summary>
/// The exit of an interior: warping through it fades the screen out and leaves the building for
/// the outdoor town.
/// </summary>
public class Warp : MonoBehaviour
{
	public void OnWarp()
	{
		SceneHelper.GetSceneTransition().FadeOut(SceneTransitionMode.Wait_LeaveBuilding, false);
		JobHelper.Push(LeaveBuilding());
	}

	/// <summary>
	/// The building is left once the screen is covered; the job then fades the town in.
	/// </summary>
	private IEnumerator LeaveBuilding()
	{
		while (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Transition)
		{
			yield return null;
		}
		yield return new LeaveBuildingJob().Do();
	}
}
