using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The paths NPCs walk, read from the scene: each child of the scene's "Waypoints" object is a
/// path named "&lt;group&gt;_&lt;id&gt;", or "&lt;group&gt;_&lt;id&gt;_Lv&lt;level&gt;" when it opens at a town level, and
/// its children in order are the path's points. A path handed out is held by its NPC until
/// released, so two NPCs do not walk the same one.
/// </summary>
public class WaypointPool
{
	private readonly List<Waypoints> paths = new List<Waypoints>();
	private readonly HashSet<int> allocated = new HashSet<int>();
	private readonly System.Random random = new System.Random();
	private int nextID = 1;

	/// <summary>
	/// Reads the paths of the place (its interior ref) under root, replacing the paths read for
	/// that place before.
	/// </summary>
	public void Load(int interiorRefID, bool isOutdoor, GameObject root)
	{
		paths.RemoveAll(p => p.interiorRefID == interiorRefID);
		if (root == null)
			return;
		foreach (Transform path in root.transform)
		{
			var waypoints = Parse(path.name);
			if (waypoints == null)
				continue;
			waypoints.waypointID = nextID++;
			waypoints.interiorRefID = interiorRefID;
			foreach (Transform point in path)
			{
				Vector2 logicPos = MathFunctions.GetLogicPosByPhysicPos(isOutdoor, point.position);
				waypoints.data.Add(new Vector3(logicPos.x, logicPos.y, point.position.y));
			}
			if (waypoints.data.Count > 0)
				paths.Add(waypoints);
		}
	}

	public void Clear()
	{
		paths.Clear();
		allocated.Clear();
	}

	/// <summary>
	/// The free path with that number in one of the groups, open at the level.
	/// </summary>
	public bool Get(int interiorRefID, List<string> groups, int level, int id, out Waypoints waypoints)
	{
		waypoints = paths.Find(p => !allocated.Contains(p.waypointID) && Matches(p, interiorRefID, groups, id) && p.minLevel <= level);
		if (waypoints == null)
			return false;
		allocated.Add(waypoints.waypointID);
		return true;
	}

	/// <summary>
	/// Any path of the groups open at the level; with exclusive only a free one, and it is then
	/// held.
	/// </summary>
	public bool GetRandom(int interiorRefID, List<string> groups, int level, bool exclusive, out Waypoints waypoints)
	{
		var candidates = paths.FindAll(p => (!exclusive || !allocated.Contains(p.waypointID)) && Matches(p, interiorRefID, groups, 0) && p.minLevel <= level);
		if (candidates.Count == 0)
		{
			waypoints = null;
			return false;
		}
		waypoints = candidates[random.Next(candidates.Count)];
		if (exclusive)
			allocated.Add(waypoints.waypointID);
		return true;
	}

	public void Release(int waypointID)
	{
		allocated.Remove(waypointID);
	}

	/// <summary>
	/// Whether the path is of the place and one of the groups, and has the number (id 0: any).
	/// </summary>
	public bool IsWaypointInGroup(int waypointID, int interiorRefID, List<string> groups, int id)
	{
		var waypoints = paths.Find(p => p.waypointID == waypointID);
		return waypoints != null && Matches(waypoints, interiorRefID, groups, id);
	}

	/// <summary>
	/// The path of the group with that number in the place, whether held or not, or null.
	/// </summary>
	public Waypoints Find(int interiorRefID, string group, int id)
	{
		return paths.Find(p => p.interiorRefID == interiorRefID && p.group == group && p.id == id);
	}

	private static bool Matches(Waypoints waypoints, int interiorRefID, List<string> groups, int id)
	{
		return waypoints.interiorRefID == interiorRefID && groups.Contains(waypoints.group) && (id == 0 || waypoints.id == id);
	}

	private static Waypoints Parse(string name)
	{
		string[] parts = name.Split('_');
		int id;
		if (parts.Length < 2 || !int.TryParse(parts[1], out id))
			return null;
		var waypoints = new Waypoints { group = parts[0], id = id };
		int level;
		if (parts.Length > 2 && parts[2].StartsWith("Lv") && int.TryParse(parts[2].Substring(2), out level))
			waypoints.minLevel = level;
		return waypoints;
	}
}
