using System.Collections.Generic;
using QuavaRix;
using UnityEngine;

/// <summary>
/// A fruit tree of the player's own town with its fruit ripe: the button picks it into storage,
/// one harvest of the tree's life less.
/// </summary>
public class TreeActionHarvest : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.TreeHarvest; }
	}

	protected override bool IsAvailable()
	{
		TreeController tree = ManagerBase<TreeManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		return ManagerBase<DataManager>.Instance.IsInMyTown() && tree != null && !tree.Locked
			&& tree.GetData().State == TreeData.TreeState.HasFruit && tree.GetData().RemainCount > 0;
	}

	public override void Run()
	{
		TreeController tree = ManagerBase<TreeManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		tree.Locked = true;
		ManagerBase<UIManager>.Instance.DeselectObject();
		NetworkHelper.SendTreePickFruit(new List<int> { tree.GetData().ID }, ack =>
		{
			JobHelper.PushIf(ack.TreeChangeList, Jobs.ApplyTreeChange(ack.TreeChangeList));
			tree.Locked = false;
		});
	}
}
