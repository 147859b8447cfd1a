/// <summary>
/// What the ground of a grid cell allows. The low bits are flags; the bits under MatMask name the
/// ground material (read by the foot dust).
/// </summary>
[System.Flags]
public enum GridAttributes
{
	None = 0,
	Walkable = 1 << 0,
	Droppable = 1 << 1,
	Estate = 1 << 2,
	Estate2 = 1 << 3,

	MatGrass = 1 << 4,
	MatMask = 0xF << 4,
}
