/// <summary>
/// The beauty shop's chair (BeautyShopChair): the button seats the player for a makeover, the
/// beauty shop state ("Beauty Shop Widget": hair, hue, face and colour picks).
/// </summary>
public class BeautyShopActionSelect : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.BeautyShopSelect; }
	}

	protected override bool IsAvailable()
	{
		return ManagerBase<InteriorManager>.Instance.FindController<BeautyShopInteriorController>() != null;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		ManagerBase<UIManager>.Instance.ChangeState(new UIStateBeautyShop());
	}
}
