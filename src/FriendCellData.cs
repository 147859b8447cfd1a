/*
 * Holds one friend-list row for a reused scroll cell: its index, the friend paper item, whether to
 * show the dormant mark, and its click handlers.
 */
using System;
using UnityEngine;
using Core;
using QuavaRix;

public class FriendCellData : IReuseCellData
{
	public FriendCellData(int index, FriendPaperItem data, bool dormantSign)
	{
		this.Index = index;
		this.Data = data;
		this.DormantSign = dormantSign;
	}

	public int Index { get; set; }

	public FriendPaperItem Data { get; set; }

	public bool DormantSign { get; set; }

	public EventDelegate OnClickVisit { get; set; }

	public EventDelegate OnClickInfo { get; set; }
}
