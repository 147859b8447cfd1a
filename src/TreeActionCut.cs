using System.Collections.Generic;
using QuavaRix;
using UnityEngine;

/// <summary>
/// A tree of the player's own town: the button cuts it down, and the tree is gone.
/// </summary>
public class TreeActionCut : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.TreeCut; }
	}

	protected override bool IsAvailable()
	{
		TreeController tree = ManagerBase<TreeManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		return ManagerBase<DataManager>.Instance.IsInMyTown() && tree != null && !tree.Locked;
	}

	public override void Run()
	{
		TreeController tree = ManagerBase<TreeManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		TreeData data = tree.GetData();
		tree.Locked = true;
		ManagerBase<UIManager>.Instance.DeselectObject();
		// The reply carries no change: a cut tree is removed here.
		NetworkHelper.SendTreeRemove(new List<int> { data.ID }, new List<int> { data.TreeRef.ID }, ack =>
		{
			tree.Locked = false;
			if (ack.Result == TreeResult.Success_0)
			{
				TreeChangeBase change = new TreeChangeBase { TreeChangeRemove = new TreeChangeRemove { TreeNo = data.ID } };
				JobHelper.Push(Jobs.ApplyTreeChange(new List<TreeChangeBase> { change }));
			}
		});
	}
}
