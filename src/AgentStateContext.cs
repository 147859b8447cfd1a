/*
 * Wraps an NT state context. A null context, or one that is neither pending nor running, counts as
 * obsolete. ToString shows the current coroutine only when not pending.
 */
using UnityEngine;

/** @brief 상태 컨텍스트
*/
public class AgentStateContext
{
	#region Fields

	public NTAgentStateContext			nt;

	#endregion //Fields

	#region Public Methods

	public bool IsObsolete()
	{
		return nt != null ? ( false == nt.pending && false == nt.running ) : true;
	}

	public override string ToString()
	{
		return nt != null ? ( false == nt.pending && nt.current != null ) ? nt.current.ToString() : string.Empty : string.Empty;
	}

	#endregion // Public Methods
		
}
