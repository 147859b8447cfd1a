/*
 * Holds one agent's behaviour state: a blackboard, target flags, its character, and a stack of
 * execution frames. PushState adds a frame for a nested state. PopState drops back to the frame
 * below and restarts it from its initial state. SetCurrentState swaps the state inside the top
 * frame. Each of the three then stores a fresh "State" variable on the blackboard, so readers of
 * the blackboard see the latest frame.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AgentData
{
	#region Fields

	public BehaviorTree.Blackboard			blackboard = new BehaviorTree.Blackboard();

	public InstanceID						agentID;
	public bool								isTargetExists;
	public bool								isTargetActive;
	public CharacterBase					character;

	public AgentStateContext				context;
	public AgentStateContext				currentContext;
	public List<AgentCharacterActionBase>	characterContext = new List<AgentCharacterActionBase>();
	public AgentExecutionData				currentExec;

	// For execution stack management
	public List<AgentExecutionData>			execStack = new List<AgentExecutionData>();
	public Stack<AgentSequenceContext>		sequenceContexts = new Stack<AgentSequenceContext>();
	public Queue<AgentStateTaskBase>		pendingTaskQ = new Queue<AgentStateTaskBase>();
	public bool								statePopSuspended;
	public bool								statePopResumed;

	// For debug
	public bool								enableLog;

	#endregion // Fields

	#region Public Methods

	public void PushState( AgentState state )
	{
		var execData = new AgentExecutionData()
						{
							initialState = state,
							currentState = state,
							lastUpdateTime = Time.time,
							frameCount = 0,
						};
		var prevExec = currentExec;
		if( prevExec != null )
		{
			// The frame being suspended loses its sequence contexts before the new frame is
			// pushed, so it holds none while the nested state runs.
			prevExec.currentSeqContexts.Clear();
		}
		execStack.Add( execData );
		currentExec = execData;
		if( prevExec != null )
		{
			// A nested frame inherits the spawn location of the frame below it. The very first
			// frame starts with a null spawnLoc.
			currentExec.spawnLoc = prevExec.spawnLoc;
		}

		blackboard.SetVar( "State", new AgentStateVariable( this ) );
	}

	public void PopState()
	{
		execStack.RemoveAt( execStack.Count - 1 );
		currentExec = execStack[ execStack.Count - 1 ];
		// The frame that becomes current again is rewound to its initialState, so it does not
		// resume where it was suspended.
		currentExec.currentState = currentExec.initialState;

		blackboard.SetVar( "State", new AgentStateVariable( this ) );
	}

	public void SetCurrentState( AgentState state )
	{
		if( currentExec == null )
		{
			// With no frame yet, one is created lazily and pushed as the bottom of the stack; its
			// currentState is filled in below.
			currentExec = new AgentExecutionData()
						{
							initialState = state,
							lastUpdateTime = Time.time,
						};
			execStack.Add( currentExec );
		}
		currentExec.currentSeqContexts.Clear();
		currentExec.currentState = state;
		currentExec.frameCount = 0;

		blackboard.SetVar( "State", new AgentStateVariable( this ) );
	}

	#endregion // Public Methods
}
