using UnityEngine;

/// <summary>
/// Construction lifecycle of a building, from initial placement to its three completion routes.
/// </summary>
public enum BuildingBuildState
{
	NONE, //빌딩의 초기값
	FIRSTPLACE, //(처음 생성될 때 해당됨)건설 전 첫번째 설치 시 SetItemToPlace에 의해 설치됨
	CONSTRUCTSTART, //건설 클릭 시 CONSTRUCTING_COMPLETE, CONSTRUCTING_FAILED 가 되기 전 상태
	COMPLETEAUTO, //건설 완료 후 하루가 지나면 해당 됨
	COMPLETECLICKED, //건설 후 하루가 지나지 않았지만 다이아를 써서 건설 완료한 경우
	COMPLETENOW, //어드민 도구로 빌딩을 건설완료시킨 경우
}
