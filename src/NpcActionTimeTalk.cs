using QuavaRix;

/// <summary>
/// The NPC of the time order held, while the order is new or open: the button opens its dialog,
/// the order's request and rewards with the accept button.
/// </summary>
public class NpcActionTimeTalk : TargetActionBase
{
	public override ActionButtonID ButtonID
	{
		get { return ActionButtonID.TimeTalk; }
	}

	protected override bool IsAvailable()
	{
		TimeOrderData data = ManagerBase<QuestManager>.Instance.TimeOrderData;
		if (!ManagerBase<DataManager>.Instance.IsInMyTown() || data == null || data.isLock)
		{
			return false;
		}
		TimeOrder order = data.TimeOrder;
		QuavaRix.Blueprint.TimeOrder row = BlueprintStorage.Instance.Tables.TimeOrder[order.TimeOrderRef];
		return row != null && row.NpcID == GetComponent<Identity>().refID
			&& (order.TimeOrderState == TimeOrderState.Added || order.TimeOrderState == TimeOrderState.Open)
			&& order.ExpireAt > ManagerBase<NetworkManager>.Instance.Now;
	}

	public override void Run()
	{
		ManagerBase<UIManager>.Instance.ActionCtrl.HideActionMenu();
		TimeOrder order = ManagerBase<QuestManager>.Instance.TimeOrderData.TimeOrder;
		// Heard once, the new order is open: the dialog offers it for acceptance.
		order.TimeOrderState = TimeOrderState.Open;
		ManagerBase<UIManager>.Instance.ChangeState(new UIStateDialog(GetComponent<Talk>(), GetComponent<Identity>()));
		DialogWidget dialog = ManagerBase<WidgetManager>.Instance.GetWidget<DialogWidget>("Dialog Widget");
		dialog.SetEmptyView();
		dialog.SetTimeOrder(order);
	}
}
