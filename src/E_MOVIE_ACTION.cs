/// <summary>
/// Steps of a scripted cutscene; values are implicit from 0, so append new actions at the end.
/// </summary>
public enum E_MOVIE_ACTION
{
	Player_MoveTo,				// Player을 이동한다
	Player_Emotion,				// Player을 emoticon한다
	Npc_MoveTo,					// Npc를 이동한다
	Npc_SetPosition,			// Npc를 특정위치로 설정한다
	Npc_Train,					// Npc를 Train에 태운다
	Npc_Emotion,				// Npc를 emoticon 한다
	Npc_Disappear,				// Npc를 화면에서 사라지게 한다
	Camera_Zoom,                // 카메라의 Zoom 값을 지정한다
	Camera_Player,				// 카메라의 타겟을 Player로 설정한다
	Camera_Npc,					// 카메라의 타겟을 Npc로 설정한다
	Camera_LookAt,				// 카메라의 LookAt 타겟을 Npc로 설정한다
	Camera_Angle,				// 카메라의 Angle 값을 지정한다
	/// <summary>
	/// TalkAndWait and SpeakAndWait block until dismissed; Speak continues without waiting.
	/// </summary>
	TalkAndWait,				// 캐릭터 혹은 시스템 말풍선을 표시하고 기다린다
	SpeakAndWait,				// Speak meesage 메시지를 표시하고 기다린다
	Speak,						// Npc/Player 혹은 시스템 말풍선을 표시하고 기다리지 않는다
	Wait_ForSecond,				// 시간 딜레이
	Wait_PlayerArrive,			// Player의 도착까지 기다린다
	Wait_NpcArrive,				// Npc의 도착까지 기다린다
	Player_LookCamera,			// Player가 camera를 바라보게 한다
	Npc_LookCamera,				// Npc가 camera를 바라보게 한다
	Camera_Speed,				// 카메라의 Speed를 지정한다
	ShopOpen,					// 특정 상점을 오픈한다
	Npc_Style,					// Npc의 복장을 변경한다
	Npc_Anim,					// Npc에게 특정 행동을 시킨다
	Camera_Shake,				// 카메라 떨림
	Effect_Load,				// 특정 Effect를 로드한다
	Effect_Unload,				// 특정 Effect를 언로드한다
	Npc_Enter_Building,			// Npc를 특정 Building에 태운다
	/// <summary>
	/// Applies the position and zoom at once rather than animating them.
	/// </summary>
	Camera_SetPositionAndZoom,  // 카메라의 위치와 Zoom 값을 즉시 적용한다
	Player_SetPosition,			// Player를 특정위치로 설정한다
    Camera_ZoomSpeed,           // 카메라의 ZoomSpeed를 지정한다
    Camera_LookUp,              // 카메라의 LookUp 값을 지정한다
    Touch_Guide,               //터치 가이드 fx
    Move_Outdoor,               //실내로 이동할 때 외부 보이게 클라에서 액션 추가
}
