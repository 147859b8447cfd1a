using UnityEngine;

/// <summary>
/// One sheet of a book that a TPageOrganizer above it turns: unturned it lies on the right showing
/// its "Front" child, turned it lies on the left showing its "Back" child. A tap turns it (forward
/// when it lies on the right, back when on the left) unless its turning is disabled.
/// </summary>
public class TPageView : MonoBehaviour
{
	public enum PageSides
	{
		Front,
		Back,
	}

	private bool turnDisabled;

	public bool IsTurned { get; private set; }

	public bool CanTurn
	{
		get
		{
			return !this.turnDisabled;
		}
	}

	public void DisablePageTurn()
	{
		this.turnDisabled = true;
	}

	public void SetTurned(bool turned)
	{
		this.IsTurned = turned;
		this.ShowSide(PageSides.Front, !turned);
		this.ShowSide(PageSides.Back, turned);
	}

	/// <summary>
	/// Draw order of the sheet among the others: a higher depth lies on top.
	/// </summary>
	public void SetDepth(int depth)
	{
		UIPanel panel = this.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = depth;
		}
	}

	private void ShowSide(PageSides side, bool shown)
	{
		Transform child = this.transform.Find(side.ToString());
		if (child != null)
		{
			child.gameObject.SetActive(shown);
		}
	}

	private void OnClick()
	{
		TPageOrganizer organizer = NGUITools.FindInParents<TPageOrganizer>(this.gameObject);
		if (organizer == null || this.turnDisabled)
		{
			return;
		}
		if (this.IsTurned)
		{
			organizer.TurnPrevPage();
		}
		else
		{
			organizer.TurnNextPage();
		}
	}
}
