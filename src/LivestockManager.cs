using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the controllers of the livestock kept in the town's ranches. An animal is named by its
/// ranch and its number in that ranch; number 0 is the copy that the placement state shows.
/// </summary>
public class LivestockManager : ManagerBase<LivestockManager>
{
	List<LivestockController> ctrls = new List<LivestockController>();

	public override void UnloadTown()
	{
		foreach (LivestockController ctrl in ctrls)
		{
			ctrl.Despawn();
		}
		ctrls.Clear();
	}

	public LivestockController CreateController(IdentifierType idType, LivestockData data)
	{
		LivestockController ctrl = new LivestockController(idType, data);
		ctrls.Add(ctrl);
		return ctrl;
	}

	/// <summary>
	/// Removes the placement copies (number 0).
	/// </summary>
	public void DestroyControllerDummy()
	{
		for (int i = ctrls.Count - 1; i >= 0; i--)
		{
			if (ctrls[i].GetData().AnimalNo == 0)
			{
				ctrls[i].Despawn();
				ctrls.RemoveAt(i);
			}
		}
	}

	public LivestockController FindController(long ranchNo, long animalNo)
	{
		return ctrls.Find(ctrl => ctrl.GetData().RanchNo == ranchNo && ctrl.GetData().AnimalNo == animalNo);
	}

	/// <summary>
	/// Casts or drops the livestock's shadows as the quality setting says.
	/// </summary>
	public void ApplyQualitySetting()
	{
		QualityController quality = Object.FindObjectOfType(typeof(QualityController)) as QualityController;
		bool shadow = quality == null || quality.currentSetting == null || quality.currentSetting.enableLivestockShadow;
		foreach (LivestockController ctrl in ctrls)
		{
			ctrl.SetShadow(shadow);
		}
	}
}
