/// <summary>
/// What stands on a grid cell. Several kinds may share a cell; PathObstacle is the set of kinds
/// that block walking.
/// </summary>
[System.Flags]
public enum GridOccupants
{
	None = 0,
	Site = 1 << 0,
	Relic = 1 << 1,
	Farm = 1 << 2,
	Ranch = 1 << 3,
	Building = 1 << 4,
	Prop = 1 << 5,
	Tree = 1 << 6,
	FloorTile = 1 << 7,
	Fence = 1 << 8,

	PathObstacle = Site | Ranch | Building | Prop | Tree | Fence,
}
