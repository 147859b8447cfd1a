using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// Tooltip for a piece of clothing beside the slot that was pressed: its name and, when asked for,
/// the socket of the body it is worn on. The action mode says which button the tooltip offers; None
/// offers none.
/// </summary>
public class TooltipEquipment : PopupBaseTooltip
{
	public enum ActionMode
	{
		None,
	}

	private Transform target;
	private int refID;
	private ActionMode mode;
	private bool showPart;

	public void UpdateView(int refID, Transform target, ActionMode mode, bool showPart)
	{
		this.refID = refID;
		this.target = target;
		this.mode = mode;
		this.showPart = showPart;

		SetupViewTransform(transform.Find("Child"));
		SetDirtyView();
		Expand();
	}

	protected override void OnUpdateView()
	{
		Equipment equipment = BlueprintStorage.Instance.Tables.Equipment[this.refID];
		viewTransform.Find("Name").GetComponent<UILabel>().text = equipment != null ? equipment.L10N().ExtName : string.Empty;
		viewTransform.Find("Part").gameObject.SetActive(this.showPart);
		viewTransform.Find("Part").GetComponent<UILabel>().text = equipment != null && this.showPart ? StringUtil.GetUIString("Equip_Socket_" + equipment.Socket) : string.Empty;
		viewTransform.Find("Action").gameObject.SetActive(this.mode != ActionMode.None);
		if (this.target != null)
		{
			transform.position = this.target.position;
		}
	}

	protected override void OnUpdateState()
	{
		if (this.target == null || !this.target.gameObject.activeInHierarchy)
		{
			Hide();
		}
	}
}
