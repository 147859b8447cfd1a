using UnityEngine;
using System.Collections.Generic;

/** @brief 상태 실행 시간에 필요한 데이터
	@details BT -> NT 진행 과정에서 상태를 실행할 때 유지되는 데이터
*/
public class AgentExecutionData
{
	#region Fields
	/// <summary>
	/// spawnLoc is copied to each newly pushed entry.
	/// </summary>
	public AgentLocation						spawnLoc;
	public AgentState							initialState;
	public AgentState							currentState;
	public float								lastUpdateTime;
	public int 									frameCount;
	/// <summary>
	/// Cleared whenever another state is pushed or set.
	/// </summary>
	public List<AgentStateContext>				currentSeqContexts = new List<AgentStateContext>();

	#endregion // Fields
}
