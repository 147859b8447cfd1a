using System;
using System.Collections.Generic;
using QuavaRix;

/// <summary>
/// The town's raft: its state, when it opens again, the items its columns ask for and the boxes
/// friends fill. Locked while a request on it is under way.
/// </summary>
public class RaftData
{
	public RaftData(Raft raft)
	{
		State = raft.State;
		WillOpenAt = raft.WillOpenAt;
		Columns = raft.Columns ?? new List<RaftColumn>();
		Boxes = raft.Boxes ?? new List<RaftBox>();
	}

	public RaftState State { get; set; }
	public DateTime WillOpenAt { get; set; }
	public List<RaftColumn> Columns { get; private set; }
	public List<RaftBox> Boxes { get; private set; }
	public bool Locked { get; set; }
}
