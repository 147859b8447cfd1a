/// <summary>
/// Character states with explicit values grouped by activity (idle, movement, sit, lie, play,
/// co-play, exchange, phone, tools, train, fishing); from FISHING_CANCEL = 57 onward the numbering
/// turns implicit.
/// </summary>
public enum E_CHARACTER_STATE
{
	INVALID				= 0,

	IDLE				= 1,
	WELCOME				= 2,
	IDLE_FOR_EMOTION	= 3,
	IDLE_LOOK_AT		= 4,

	WALK				= 5,
	RUN					= 6,
	TURN				= 7,
	FOLLOW				= 8,
	STEP_AWAY			= 9,

	SIT_IDLE			= 10,
	SIT_START			= 11,
	SIT_END				= 12,

	LIE_IDLE			= 13,
	LIE_START			= 14,
	LIE_END				= 15,

	PLAY_IDLE			= 16,
	PLAY_START			= 17,
	PLAY_END			= 18,

	NPLAY_IDLE			= 19,
	NPLAY_START			= 20,
	NPLAY_END			= 21,

	COPLAY_READY		= 22,
	COPLAY_HOLD			= 23,
	COPLAY_IDLE			= 24,
	COPLAY_START		= 25,
	COPLAY_END			= 26,

	GIVE				= 27,
	RECEIVE				= 28,

	TALKING				= 29,
	PHONE_RING			= 30,
	PHONE_ANSWER		= 31,

	PICK_UP				= 32,

	PLAY_ANIM			= 33,

	CHANGE_PART			= 34,

	STORAGE				= 35,

	EQUIP				= 36,
	EQUIP_RELEASE		= 37,

	ENTER_WARP			= 38,
	OPEN_DOOR			= 39,

	TRAIN_GET_ON		= 40,
	TRAIN_RUN			= 41,
	TRAIN_GET_OFF		= 42,
	TRAIN_DESTROYED		= 43,

	SAILOR_ROWING		= 44,
    /// <summary>
    /// Out of sequence: 75 is the first value after the implicit run that ends with
    /// POND_FISHING_NICE at 74, so it does not collide.
    /// </summary>
    SAILOR_IDLE          = 75,

	HAIR_CUT			= 45,
	BEAUTY_WAIT			= 46,

	LEVEL_UP			= 47,
	AX_STRIKE			= 48,
	SHAKE_TREE			= 49,
	DIG_UP_RELIC		= 50,
	DIG_UP_FLOWER		= 51,
	TREE_SAWING			= 52,

	FEED_LIVESTOCK		= 53,

	PICK_UP_LETTER		= 54,

	WATERING_CROP		= 55,

	KICK_WILDANIMAL		= 56,

    /// <summary>
    /// Members after this take 58, 59 and so on up to 74 implicitly; adding one inside that run
    /// would push the last pond fishing state onto 75, which SAILOR_IDLE already holds.
    /// </summary>
    FISHING_CANCEL		= 57,
    FISHING_CASTING,        //Castin start
    FISHING_PSEUDO_CASTING, //Wate before fish
    FISHING_HOLD,           //Wate fish
    FISHING_SHAKE,          //Fish hook
    FISHING_FIGHT,
    FISHING_LOOPING,
    FISHING_LOOPING_TAKE,
    FISHING_STRIKE,
    FISHING_NICE,
    FISHING_STORAGE,

	POND_FISHING_CANCEL,
	POND_FISHING_CAST,
    POND_FISHING_CATCH,
	POND_FISHING_HOLD,
	POND_FISHING_RELEASE,
	POND_FISHING_PULL,
	POND_FISHING_NICE,
}
