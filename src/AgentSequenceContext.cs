using UnityEngine;
using System.Collections.Generic;
using Core;

/** @brief 시퀀스 컨텍스트.
	@details NT 상태에서 시퀀스 관련은 모두 원자화 시키기 어려운 구조이므로 NT 컨텍스트에 저장하지 않음
*/
public class AgentSequenceContext
{
	#region Fields

	// For moveTo
	public Vector2							currentPos;
	/// <summary>
	/// waypointTimer caps time spent on one waypoint, so blocked movement cannot retry forever.
	/// </summary>
	public Vector2							targetPos;
									/* 웨이포인트에 도착하지 못하고 회전/이동 실패가 무한히 반복되는 상황을 방어
										움직이지 않는 오브젝트에 부딪혔을 때 무한 반복에 빠지지 않도록 시간제한으로 처리
									*/
	public float							waypointTimer;
	// For animation
	public List<AgentCharacterActionBase>	characterContext;

	#endregion // Fields
}
