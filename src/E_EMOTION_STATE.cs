/// <summary>
/// Emotion states with explicit contiguous values from DEFAULT = 0 up to CLASH = 32, so each value
/// below 33 names exactly one member.
/// </summary>
public enum E_EMOTION_STATE
{
	DEFAULT			= 0,
	SMILE			= 1,
	JOY				= 2,
	ANGRY			= 3,
	SAD				= 4,
	CONFUSION		= 5,
	QUESTION		= 6,
	BORING			= 7,
	PAIN			= 8,
	LONELINESS		= 9,
	YES				= 10,
	NO				= 11,
	LAUGHTER		= 12,
	ROLLING			= 13,
	KISS			= 14,
	HANDKISS		= 15,
	PRETTY			= 16,
	GREETING		= 17,
	BOW				= 18,
	FRUSTRATION		= 19,
	SHY				= 20,
	THINK			= 21,
	TEASE			= 22,
	SCARE			= 23,
	SURPRISE		= 24,
	APPLAUD			= 25,
	APOLOGY			= 26,
	LOVE			= 27,
	LIMPID			= 28,
	SERIOUS			= 29,
	GO				= 30,
	BLESS			= 31,
	CLASH			= 32
}
