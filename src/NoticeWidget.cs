/*
 * Shows the current realtime notice from DataManager in the game's language and hides after
 * fifteen seconds.
 */
using UnityEngine;
using System.Collections;
using QuavaRix;

/// <summary>
/// 실시간 공지사항 팝업
/// </summary>
public class NoticeWidget : PopupBaseTooltip
{
	RealTimeNotice noticeInfo;

	protected override void Start ()
	{
		base.Start();

		// 뷰
		SetupViewTransform( transform.Find("Child") );
	}

	protected override void OnUpdateView()
	{
		ResetLayout();
	}

	public void ResetLayout()
	{
		// Stopping earlier timers means each refresh restarts the countdown; the timer starts even
		// when no notice exists.
		StopAllCoroutines();
		StartCoroutine(CloseTimer());

		RealTimeNotice noticeInfo = ManagerBase<DataManager>.Instance.GetRealtimeNotice();

		if ( noticeInfo == null)
		{
			return;
		}

		// 타이틀
		viewTransform.Find("Title").GetComponent<UILabel>().text	= noticeInfo.Title[GameConfig.GetLanguage()];


		// 공지 내용
		viewTransform.Find("Info").GetComponent<UILabel>().text		= noticeInfo.Content[GameConfig.GetLanguage()];

	}

	private IEnumerator CloseTimer()
	{
		// 15초후 자동으로 팝업위젯이 자동으로 사라짐.
		yield return new WaitForSeconds(15);
		Hide();
	}
}
