using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One path of the waypoint pool: its points in logic space (x, y, and the ground height as z),
/// the place it belongs to (its interior ref), its group and number in the group, and the
/// town level from which it may be walked.
/// </summary>
public class Waypoints
{
	public int waypointID;
	public int interiorRefID;
	public string group;
	public int id;
	public int minLevel;
	public List<Vector3> data = new List<Vector3>();
}
