using UnityEngine;

/// <summary>
/// Tooltip beside a prop slot telling how many field points the prop needs; the slot sets the
/// target and the points after showing it, so the view follows them every frame.
/// </summary>
public class TooltipFieldPointLack : PopupBaseTooltip
{
	public Transform target;
	public int limitPoint;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}

	protected override void OnUpdateView()
	{
		this.Refresh();
	}

	protected override void OnUpdateState()
	{
		if (this.target == null || !this.target.gameObject.activeInHierarchy)
		{
			Hide();
			return;
		}
		this.Refresh();
	}

	private void Refresh()
	{
		viewTransform.Find("Label").GetComponent<UILabel>().text = StringUtil.GetUIString("Tooltip_FieldPoint_Lack", this.limitPoint);
		if (this.target != null)
		{
			transform.position = this.target.position;
		}
	}
}
