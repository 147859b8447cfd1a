using UnityEngine;

/// <summary>
/// Tells, for a short while after a piece of furniture is placed, how the interior points of the
/// player's house changed: the points now and the gain since before.
/// </summary>
public class TooltipHouse : PopupBaseTooltip
{
	private const float ShowSeconds = 2f;

	private int beforePoint;
	private float hideAt;

	public void UpdateView(int beforePoint)
	{
		this.beforePoint = beforePoint;
		this.hideAt = RealTime.time + ShowSeconds;

		SetupViewTransform(transform.Find("Child"));
		SetDirtyView();
		Expand();
	}

	protected override void OnUpdateView()
	{
		int point = ManagerBase<DataManager>.Instance.GetMyHouse().InteriorPoint;
		int gain = point - this.beforePoint;
		viewTransform.Find("Point").GetComponent<UILabel>().text = point.ToNumberString();
		viewTransform.Find("Gain").GetComponent<UILabel>().text = (gain >= 0 ? "+" : "-") + Mathf.Abs(gain).ToNumberString();
	}

	protected override void OnUpdateState()
	{
		if (RealTime.time >= this.hideAt)
		{
			Hide();
		}
	}
}
