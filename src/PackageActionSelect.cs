using UnityEngine;

/// <summary>
/// A package left in the player's own town: the button opens it (its sender, text and items), to
/// collect the items or throw it away. No button of its own is named (ActionButtonID has none for
/// packages), so it takes the plain Select.
/// </summary>
public class PackageActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.Select; }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<DataManager>.Instance.IsInMyTown() && ManagerBase<PackageManager>.Instance.FindController(GetComponent<Identity>().instanceID) != null;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		NetworkHelper.SendPackageRead((int)ManagerBase<PackageManager>.Instance.FindController(GetComponent<Identity>().instanceID).GetData().PackageID);
	}
}
