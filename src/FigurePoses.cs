// The looks of the two figures on the download screen. Each name is the name of a child object in
// the figure's Pose, Face or Mouth group; an FX is the child named by its value plus one.

public enum FigurePoses
{
	Idle,
	Wave,
	Point,
	Cheer,
	Think,
}

public enum FigureFaces
{
	Normal,
	Smile,
	Joy,
	Surprise,
	Sad,
}

public enum FigureMouths
{
	None,
	Open,
	Close,
	Smile,
}

public enum FigureFXs
{
	Emphasize,
	Sweat,
	Sigh,
}
