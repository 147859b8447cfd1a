/// <summary>
/// Values are implicit from 0; insert only at the end, as the server-to-client events depend on
/// order.
/// </summary>
public enum E_WORLD_EVENT
{
    // Server to client event
    REQ_NPC_GIVE = 0,           // For delivery pot, CTNotifyReqNpcGive
    REQ_NPC_RECEIVE,            // For delivery pot, CTNotifyReqNpcReceive
    PLAYER_SPEAK,               // For delivery pot, CTNotifyPlayerSpeak
    PLAYER_LEVEL_UP,            // For delivery pot, CTNotifyLevelUp
    PLAYER_PHONE_RINGED,
    PLAYER_PHONE_ANSWERED,
    PLAYER_STEP_ON_TARGET,      // CTNotifyStepOnTarget
    CHARACTER_SPAWNED,
    CHARACTER_DESPAWNED,
    CHARACTER_GAVE,
    CHARACTER_RECEIVED,
    CHARACTER_ARRIVED,
    CHARACTER_DOOR_OPENED,
    CHARACTER_SPEAK,
    CHARACTER_TALK,
    UI_STATE_BEAUTYSHOP_ENTER,
    UI_STATE_BEAUTYSHOP_LEAVE,
    UI_MY_PROFILE_PICTURE_UPLOADED,
    GAME_MODE_CHANGED,
    TOWN_CONFIGURED,
    TOWN_UNLOADED,
    SCENE_PREPARING,
    SCENE_CHANGED,
    SCENE_BEFORE_CHANGING,
    SCENE_TRANSITION_POST,

    // 월드맵에서 자기 클라 캐릭이 특정 타겟이벤트에 근접했을때 동작하는 이벤트 정의 
    PLAYER_APPROACH_TARGET,         // 플레이어(나)가 해당 캐릭터에게 접근중일때
    CHARACTER_APPROACH_TO_GIVE,     // 데이터를 주기 위해 캐릭터가 접근했을때
    CHARACTER_PLAYER_IN_RANGE,      // 캐릭터가 플레이어를 감지했을때
    CHARACTER_PLAYER_OUT_OF_RANGE,  // 캐릭터가 플레이어를 감지하지 못했을때
    CHARACTER_PLAYER_NEAR_ITEM,     // 캐릭터가 아이템에 근접했을때
    CHARACTER_PLAYER_NEAR_PLANT,    // 캐릭터가 식물에 근접했을때
    CHARACTER_PLAYER_NEAR_BUILDING, // 캐릭터가 건물에 근접했을때
    CHARACTER_SPEAK_MESSAGE,        // 캐릭터가 말풍선으로 채팅을 표시할 때
    CHARACTER_CHAT_MESSAGE,         // 캐릭터가 말풍선으로 채팅을 표시할 때

    // 마을정보 변경
    TOWN_OWNER_OUTFIT_CHANGED,      // 마을 주인 옷이 변경됨
    /// <summary>
    /// Raised if any one of the four reward or four pickup field props changes.
    /// </summary>
    TOWN_FIELDPROP_CHANGED,         // 여비녀석들 보상 4종, 픽업재화 4종 중 1종이라도 변경되면

    //Agent
    AGENT_ACTIVATED,
    AGENT_DEACTIVATED,
    AGENT_PENDING_TASK_PROCESSED,

    // 닉네임 변경
    DUPLICATE_NICKNAME,             // 닉네임이 중복됨

    // 마을 이름 변경 (NPC의 말풍선 텍스트와 Agent No)
    TOWN_NAME_CHNAGED,

    // 시설 개방
    SITE_OPEN_FINISH,               // 시설 개점 종료됨
}
