using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuavaRix;
using Core;

/** @brief NT 상태 컨텍스트
	@details NT 상태 함수에서 상태 유지를 위해 사용하는 데이터
*/
public class NTAgentStateContext
{
	#region Fields

	public bool					pending;
	public bool					running;
	public IEnumerator			ctrl;		// 상위 상태에서 전달된 컨트롤
	public IEnumerator			current;

	#endregion //Fields

	#region Public Methods

	/// <summary>
	/// Resets every field so the context counts as obsolete.
	/// </summary>
	public void Clear()
	{
		pending = false;
		running = false;
		ctrl = null;
		current = null;
	}

	public void SetRunning()
	{
		pending = false;
		running = true;
	}
	#endregion // Public Methods
}

/** @brief 상태 래퍼 클래스
	@details 에이전트 상태 접근 및 설정 기능 추가
*/
public class AgentState
{
	#region Fields

	public INTAgentState			nt;

	#endregion // Fields

	#region Properties

	public string ID
	{
		get { return nt.ID; }
	}

	public string GroupID
	{
		get { return nt.GroupID; }
	}

	public int Level
	{
		get { return nt.Level; }
	}

	public Reactive.EventBits WaitEventMask
	{
		get { return nt.WaitEventMask; }
	}

	#endregion // Properties
}
