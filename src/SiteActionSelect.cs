/// <summary>
/// A closed site of the player's own town: the button opens what opening it takes ("Site Widget",
/// SiteManager.OpenExpandSite selects the site for it too).
/// </summary>
public class SiteActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.SiteSelect; }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<DataManager>.Instance.IsInMyTown();
	}

	public override void Run()
	{
		SiteController ctrl = ManagerBase<SiteManager>.Instance.FindController(GetComponent<Identity>().instanceID);
		ManagerBase<UIManager>.Instance.DeselectObject();
		ManagerBase<UIManager>.Instance.ChangeToGUIView<SiteWidget>("Site Widget", GUIViewOption.Default, widget =>
		{
			widget.siteData = ctrl.GetSiteData();
			widget.SetDirtyView();
		});
	}
}
