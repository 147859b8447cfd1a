using UnityEngine;
using Core;
/// <summary>
/// 시스템 안내를 표시하기도 하고 예/아니요 결과(Result)를 제공하기도 하는 위젯.
/// 요청된 Message에 변화가 없으면 활성화 상태에서는 계속 재활용된다.
/// 매번 특정 메시지를 표시하기 위해 UpdateView로 데이터를 전달한다.
/// </summary>
public class SystemMessageWidget : PopupBaseType1
{
	/// <summary>
	/// Only Okay and YesNo change the view. MessageType is accepted by SetMessageViewOnUpdateView
	/// but never read there.
	/// </summary>
	public enum MessageType { Info, Warning, Maintenence, Error }
	public enum ButtonType { Okay, YesNo }
	public enum Result { None, Yes, No, Cancel }
	
	string text;						// 현재 사용중인 메시지
	float activateButtonInSec;	// 버튼 활성화까지 대기 시간
	public float autoCloseInSec;		// 자동 종료까지 걸리는 시간
	
	int messageCount;
	float startTime;
	Action<Result> resultCallback;
	Action<SystemMessageWidget> updateViewCallack;
	bool callbackFired;
	Result result;
	Transform yesT;
	
	protected override void Start()
	{
		base.Start();

		SetupViewTransform(transform.Find("Child"));
	}
	
	protected override void OnBeginShrink()
	{
		// when message widget begins shrink animation, request number of unread QA message.
		HelpshiftAdapter.RequestUnreadMessagesCount(false);
	}		
	
	/// <summary>
	/// 확장중이거나 확장된 상태가 아니라면 false를 반환한다.
	/// 메세지가 같지 않다면 false를 반환한다.
	/// </summary>
	/// <param name="message"> 수락할 수 있는지 판단에 사용 </param>
	/// <returns> 수락이 불가능하면 false를 리턴 </returns>
	public bool CanAcceptMessage(string message)
	{
		// A repeated request is merged into this popup only while it is opening or fully open, so
		// a shrinking or hidden popup always gets a fresh message.
		if (currentState == WidgetState.Expanded 
			|| currentState == WidgetState.ExpandProgress
			)
		{
			if (text == message) return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// 중복 메시지 수를 늘린다
	/// </summary>
	public void SetRedundantMessage()
	{
		// The "#n" badge starts appearing from the second identical request. The count is reset to
		// 1 on every OnUpdateView.
		++messageCount;
		UpdateMessageCount();
	}

	/// <summary>
	/// 뷰 시간 업데이트 시 호출할 함수 지정, 확장 도중 확장된 시점에 호출할 함수 지정. 
	/// </summary>
	/// <param name="updateViewCallack"></param>
	/// <param name="resultCallback"></param>
	public void SetCallback(Action<SystemMessageWidget> updateViewCallack, Action<Result> resultCallback)
	{
		this.updateViewCallack = updateViewCallack;
		this.resultCallback = resultCallback;
	}

	protected override void OnUpdateView()
	{
		// set variables
		messageCount = 1;
		callbackFired = false;
		result = Result.None;
		// Both the button-enable delay and the auto-close delay are measured from this moment, so
		// re-showing the popup restarts both timers.
		startTime = Time.time;

		// set views

		// qa button
		viewTransform.Find("QA").gameObject.SetActive(HelpshiftAdapter.IsUserInfoReady());
	
		// showaction
		if ( updateViewCallack != null ) updateViewCallack(this);
	}

	public void SetMessageViewOnUpdateView( MessageType messageType,string message)
	{
		text = message;
		viewTransform.Find("Message").GetComponent<UILabel>().text = message;

		// update message count
		UpdateMessageCount();
	}

	/// <summary>
	/// 버튼 종류를 설정하고 필요하면 대기 시간 설정. 화면 갱신에 사용되므로 OnUpdateView()에서만 사용가능
	/// </summary>
	/// <param name="buttonType"></param>
	/// <param name="activateButtonInSec">재시도 버튼 활성화 대기 시간</param>
	public void SetButtonTypeOnUpdateView(ButtonType buttonType, float activateButtonInSec=0f)
	{
		// A delay of 0 or less enables Yes at once. A positive delay plays the wait sprite until
		// OnUpdateState stops it.
		this.activateButtonInSec = activateButtonInSec;

		yesT = null;

		switch (buttonType)
		{
		case ButtonType.Okay:
			viewTransform.Find("B1").gameObject.SetActive(true);
			viewTransform.Find("B2").gameObject.SetActive(false);
			yesT = viewTransform.Find("B1/Yes");
			break;

		case ButtonType.YesNo:
			viewTransform.Find("B1").gameObject.SetActive(false);
			viewTransform.Find("B2").gameObject.SetActive(true);
			yesT = viewTransform.Find("B2/Yes");
			break;
		}
		if (yesT != null)
		{
			if (activateButtonInSec > 0)
			{
				yesT.GetComponent<TWaitSprite>().Play();
			}
			else
			{
				yesT.GetComponent<TButtonEnabler>().enableButton = true;
			}
		}
	}
	
	void UpdateMessageCount()
	{
		// The "Count" child must exist. UpdateMessageCount dereferences it without a null check.
		var t = viewTransform.Find("Count");
		
		if (messageCount == 1)
		{
			t.gameObject.SetActive(false);
		}
		else
		{
			t.gameObject.SetActive(true);
			t.GetComponent<UILabel>().text = "#" + messageCount.ToString();
		}
	}

	protected override void OnEndShrink()
	{
		// If the popup closes without a Yes/No press (back key, auto-close, QA button), the
		// callback receives Cancel exactly once.
		if (!callbackFired)
		{
			result = Result.Cancel;
			callbackFired = true;

			if (resultCallback != null) resultCallback(result);
		}
	}

	void OnNavigateBack()
	{
		Hide();
	}

	public void OnClickYes()
	{
		// Clicks during the expand or shrink animation are ignored, so a result cannot be sent
		// while the popup is half open.
		if (IsExpanded() == false) return;

		// callbackFired keeps the later OnEndShrink from firing a second result after Yes.
		if (!callbackFired)
		{
			result = Result.Yes;
			callbackFired = true;

			if (resultCallback != null) resultCallback(result);
		}
		Hide();
	}

	public void OnClickNo()
	{
		if (IsExpanded() == false) return;

		if (!callbackFired)
		{
			result = Result.No;
			callbackFired = true;

			if (resultCallback != null) resultCallback(result);
		}
		Hide();
	}

	public void OnClickQAButton()
	{
		if (IsExpanded() == false) return;

		HelpshiftAdapter.OpenConversation();
		Hide();
	}

	protected override void OnUpdateState()
	{
		base.OnUpdateState();

		if (activateButtonInSec > 0)
		{
			// Example: startTime 10.0 and a delay of 3 enable the button on the first frame with
			// Time.time at or past 13.0. Zeroing the delay stops it from firing again.
			if (startTime + activateButtonInSec <= Time.time)
			{
				if (yesT != null) yesT.GetComponent<TWaitSprite>().Stop();
				activateButtonInSec = 0;
			}
		}

		if (autoCloseInSec > 0)
		{
			if (startTime + autoCloseInSec <= Time.time)
			{
				Hide();
				// Zeroing the delay makes Hide run only once. A later show must set autoCloseInSec
				// again if it wants auto-close.
				autoCloseInSec = 0;
				return;
			}
		}
	}
}
