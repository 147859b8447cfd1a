using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// The decoration of the town's ground, which the game reaches through
/// GameManager.Scene.GetGroundDeco(): the road shop's post box, and the trees that close the
/// uptown (past the railroad crossing) and the left town (past the bridge) until the resident's
/// level permits them.
/// </summary>
public class GroundDeco : MonoBehaviour
{
	public GameObject postBox;
	public GameObject uptownTrees;
	public GameObject leftTownTrees;

	public void UpdateUptown()
	{
		uptownTrees.SetActive(!IsPermitted(PermitActionType.RailroadCrossing));
	}

	public void UpdateLeftTown()
	{
		leftTownTrees.SetActive(!IsPermitted(PermitActionType.Bridge));
	}

	static bool IsPermitted(PermitActionType type)
	{
		return ManagerBase<DataManager>.Instance.GetResident().Level >= BlueprintStorage.Instance.GetActionPermitLevel(type);
	}
}
