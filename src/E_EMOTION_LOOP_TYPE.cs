/// <summary>
/// Controls whether a looping emotion may be repeated while it is still playing.
/// </summary>
public enum E_EMOTION_LOOP_TYPE
{
	DEFAULT = 0,    // No looping
	ONCE	= 1,	// A player is allowed to emote a looping emotion once without autelic quests getting complete
    LOOP    = 2,	// A player is not allowed to emote a looping emotion again while emoticing
}
