/*
 * Bit flags for edge attributes; Blocked and WallMountable combine to 3.
 */
namespace Pathfinding {
	[System.Flags]
	public enum EdgeAttributes {
		None = 0,
		Blocked = 1,
		WallMountable = 2,
	}
}
