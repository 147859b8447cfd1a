using QuavaRix.Blueprint;
using UnityEngine;

/// <summary>
/// The town's train station. Its railroad (the child "Railroad") is laid once the resident reaches
/// the level that opens the railroad crossing.
/// </summary>
public class TrainStation : MonoBehaviour
{
	/// <summary>
	/// Shows or hides the railroad as the resident's level says; with playEffect, a railroad that
	/// is laid comes with the placing effect.
	/// </summary>
	public void UpdateRailroad(bool playEffect)
	{
		Transform railroad = transform.Find("Railroad");
		if (railroad == null)
		{
			return;
		}
		bool open = ManagerBase<DataManager>.Instance.GetResident().Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.RailroadCrossing);
		railroad.gameObject.SetActive(open);
		if (open && playEffect)
		{
			ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, "FX_Place", railroad);
		}
	}
}
