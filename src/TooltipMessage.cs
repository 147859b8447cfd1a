using UnityEngine;

/// <summary>
/// Tooltip with one line of text beside the object that was pressed. With a show time above zero
/// it closes by itself after that many seconds; it also closes once the object is gone.
/// </summary>
public class TooltipMessage : PopupBaseTooltip
{
	private Transform target;
	private string text;
	private float hideAt;

	/// <summary>
	/// Shows the UI string of the id.
	/// </summary>
	public void UpdateView(string stringID, Transform target, float showSeconds = 0f)
	{
		this.UpdateViewByText(StringUtil.GetUIString(stringID), target, showSeconds);
	}

	public void UpdateViewByText(string text, Transform target, float showSeconds = 0f)
	{
		this.text = text;
		this.target = target;
		this.hideAt = showSeconds > 0f ? RealTime.time + showSeconds : 0f;

		SetupViewTransform(transform.Find("Child"));
		SetDirtyView();
		Expand();
	}

	protected override void OnUpdateView()
	{
		viewTransform.Find("Label").GetComponent<UILabel>().text = this.text;
		if (this.target != null)
		{
			transform.position = this.target.position;
		}
	}

	protected override void OnUpdateState()
	{
		if (this.target == null || !this.target.gameObject.activeInHierarchy || (this.hideAt > 0f && RealTime.time >= this.hideAt))
		{
			Hide();
		}
	}
}
