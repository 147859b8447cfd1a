using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An NPC standing in the town; it carries out the move mode its NpcData holds.
/// </summary>
public class NPC : NpcCharacter
{
	/// <summary>
	/// Starts moving as npcData says: along its waypoints (once, looping or back and forth),
	/// following its target, or standing.
	/// </summary>
	public void ApplyMoveMode()
	{
		switch (npcData.moveType)
		{
		case MoveType.Waypoint:
			var points = new List<Vector2>();
			foreach (var p in npcData.waypoints)
				points.Add(new Vector2(p.x, p.y));
			MoveAlong(points, npcData.run, OnPathEnd);
			break;
		case MoveType.Follow:
			if (npcData.followTarget != null)
				Follow(npcData.followTarget.transform, npcData.followRange, npcData.run);
			break;
		case MoveType.Fixed:
			if (npcData.waypoints.Count > 0)
			{
				var p = npcData.waypoints[npcData.waypoints.Count - 1];
				MoveTo(new Vector2(p.x, p.y), npcData.run, null);
			}
			break;
		default:
			StopPathMove();
			break;
		}
	}

	private void OnPathEnd()
	{
		switch (npcData.waypointPlayMode)
		{
		case WaypointPlayMode.Loop:
			ApplyMoveMode();
			break;
		case WaypointPlayMode.PingPong:
			npcData.waypoints.Reverse();
			ApplyMoveMode();
			break;
		}
	}

	protected override void Update()
	{
		base.Update();
		if (npcData != null && npcData.lookAtPlayer && !IsMoving)
		{
			var player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
			if (player != null && Vector2.Distance(player.currentPosition, currentPosition) <= Mathf.Max(npcData.standRange, 2f))
				targetAngle = AngleTo(player.currentPosition);
		}
	}
}
