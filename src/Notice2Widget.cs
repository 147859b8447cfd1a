/*
 * Slides a notice into view, shows the text passed to SetNoticeString and hides itself five
 * seconds after each view update. Text set while expanded is applied at once; otherwise it waits
 * for the next OnUpdateView.
 */
using UnityEngine;
using System.Collections;

public class Notice2Widget : PopupBaseSlideV
{
	string noticeInfo;

	protected override void OnSetupViewTransform()
	{
		base.OnSetupViewTransform();

		heightRange = -200f;
		// If the curve starts at 0, the view starts 200 units up.
		viewTransform.localPosition = new Vector3( 0, heightRange * (expandCurve.Evaluate(0) - 1), 0 );
	}

	protected override void Start ()
	{
		base.Start();

		// 뷰
		SetupViewTransform( transform.Find("Child") );
	}

	protected override void OnUpdateView()
	{
		ResetLayout();
		StartCoroutine(CloseTimer());
	}

	public void SetNoticeString(string noticeInfo)
	{
		this.noticeInfo = noticeInfo;
		if ( IsExpanded() && viewTransform != null )
		{
			ResetLayout();
		}
	}

	void ResetLayout()
	{
		// Nothing is shown until SetNoticeString supplies text.
		if ( noticeInfo == null)
		{
			return;
		}

		// 공지 내용
		viewTransform.Find("Info").GetComponent<UILabel>().text	= this.noticeInfo;
	}

	private IEnumerator CloseTimer()
	{
		// 5초후 자동으로 팝업위젯이 자동으로 사라짐.
		yield return new WaitForSeconds(5);
		Hide();
	}
}
