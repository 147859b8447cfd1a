/*
 * Shows a collection entry's title and collected state next to a target. On each view update it
 * places the frame above, left of, or right of the target so that it fits on screen. OnUpdateView
 * stores the target's screen position, and OnUpdateState hides the tooltip when the target
 * disappears or moves more than 10 screen units from there.
 */
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class TooltipCollection : PopupBaseTooltip
{
	string title;
	bool isCollected;
	Transform target;
	Vector3 targetPos;

	/// <summary>
	/// Works in local coordinates with the screen rect centered on the origin. It tries above the
	/// target first, then left, and falls back to right without checking fit. For example, with a
	/// 200 by 100 frame at (0, 300) on a 1280 by 720 screen, top centers at y 400 and overflows
	/// 360, left at (-150, 350) still overflows, so it returns (150, 350).
	/// </summary>
	Vector3 GetOptimalLocalPosition(int width, int height)
	{
		Rect screenRect = new Rect(	-WidgetManager.Instance.GetWidth() / 2, -WidgetManager.Instance.GetHeight() / 2,
		                           	WidgetManager.Instance.GetWidth(), WidgetManager.Instance.GetHeight() );
		
		// top
		Vector3 bBoardLocalPos = transform.localPosition + new Vector3(0, height / 2 + 50, 0);
		Rect wantRect = new Rect( bBoardLocalPos.x - width / 2, bBoardLocalPos.y - height / 2, width, height); 
		
		if( screenRect.xMin <= wantRect.xMin && wantRect.xMax <= screenRect.xMax
		   && screenRect.yMin <= wantRect.yMin && wantRect.yMax <= screenRect.yMax)
		{
			return bBoardLocalPos;
		}
		
		// left
		bBoardLocalPos = transform.localPosition + new Vector3( - width / 2 - 50, 50 , 0);
		wantRect = new Rect( bBoardLocalPos.x - width / 2, bBoardLocalPos.y - height / 2, width, height); 
		
		if( screenRect.xMin <= wantRect.xMin && wantRect.xMax <= screenRect.xMax
		    && screenRect.yMin <= wantRect.yMin && wantRect.yMax <= screenRect.yMax)
		{
			return bBoardLocalPos;
		}
		
		// right top
		bBoardLocalPos = transform.localPosition + new Vector3( width / 2 + 50, 50 , 0);
		
		return bBoardLocalPos;
	}
	
	public void UpdateView(Transform target, string title, bool isCollected)
	{		
		this.target = target;
		this.title = title;
		this.isCollected = isCollected;
		
		SetupViewTransform(transform.Find("Child"));
		Expand();
	}
	
	protected override void OnUpdateView()
	{
		if(target == null)
		{
			Hide();
			return;
		}
		
		UIWidget w = viewTransform.Find("Frame").GetComponent<UIWidget>();
		// Sets the world position first so the local position used by GetOptimalLocalPosition is
		// the target's.
		transform.position = target.position;
		transform.localPosition = GetOptimalLocalPosition(w.width, w.height);
		
		viewTransform.Find("Title").GetComponent<UILabel>().text = title;
		viewTransform.Find("State").GetComponent<UILabel>().text = isCollected ? StringUtil.GetUIString("collection_done") : StringUtil.GetUIString("collection_undone");
		
		// Screen position baseline that OnUpdateState compares against to detect camera or target
		// movement.
		targetPos = WidgetManager.Instance.GetCamera().WorldToScreenPoint(target.position);
	}
	
	protected override void OnUpdateState()
	{
		if(target != null)
		{
			if(Vector3.Distance(targetPos, WidgetManager.Instance.GetCamera().WorldToScreenPoint(target.position)) > 10f)
			{
				Hide();
				// Clearing the target makes later state updates take the plain hide path.
				target = null;
			}
		}
		else
		{
			Hide();
		}
	}
}
