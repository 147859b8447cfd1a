using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class T_WildObject : TutorialBase, ICutscene
{
	#region Public Methods

	#region ICutscene

	public bool GetPlayerSpawnPointOnGameStart( out Vector3 pos, out Vector3 eulerAngles )
	{
		pos = Vector3.zero;
		eulerAngles = Vector3.zero;
		return true;
	}

	public IEnumerator Prepare()
	{
		if( !ManagerBase<DataManager>.Instance.IsOutdoor() )
		{
			var trainStationBuilding = SceneHelper.FindExitWarp();
			trainStationBuilding.OnWarp();
			yield return NTAgentHelper.WaitUntil( () => ManagerBase<DataManager>.Instance.IsOutdoor() && ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Transition );
		}
	}

	public IEnumerator Play()
	{
		var player = PlayerHelper.GetPlayer();
		var wiz = NTAgentHelper.GetAgent( NpcRefID_Wiz );

		// 튜토리얼에 필요한 정보를 가져온다
		ShellfishController shellfishCtrl = null;
		// If several shellfish have a live GameObject, the last one visited is used.
		ManagerBase<ShellfishManager>.Instance.ForEach( a =>
		{
			if( a.GetGameObject() != null )
			{
				shellfishCtrl = a;
			}
		} );
		// Run the gathering step only if storage can take at least one shellfish, so the gather
		// succeeds.
		bool canInsertToStorage = ManagerBase<DataManager>.Instance.GetMyAvatar().StuffStorage.CanInsertToStorage( /* 최소 1개의 조개류 이상 획득 가능*/ 1 );
		if( shellfishCtrl != null && canInsertToStorage )
		{
			// 조개 위치
			var shellfishPosition = shellfishCtrl.GetGameObject().transform.position;

			// 캐릭터 조작을 막기전에 캐릭터의 상태가 Idle 상태일때까지 기다린다.
			yield return NTAgentHelper.WaitUntil( () => player.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE );

			// 위즈 위치 설정 // 조개줍기 구석
			NTAgentHelper.SetPosition( wiz, new Vector2( -56f, 56f ) );

			// 조개 카메라 설정 // 조개줍기 가운데
			GameManager.Scene.CameraController.SetLookAtGround( new Vector3( -56, 0, 58 ) );

			// 카메라 이동 확인
			yield  return new WaitForSeconds( 1f );

			// 카메라 줌 설정
			GameManager.Scene.CameraController.SetZoomRate( 1.4f );

			// 조개 카메라 확인
			yield  return new WaitForSeconds( 1f );

			// 위즈가 도착한 후에 대화 시작
			yield return NTAgentHelper.WaitUntil( () => wiz.character.IsArrived() );

			// 위즈 대화 시작
			yield return NTAgentHelper.TalkAndWait( wiz, "g05_get_shellfish" );

			// 카메라 줌 설정 후 1.5초 대기
			GameManager.Scene.CameraController.SetZoomRate( 1.8f );
			// Repeat until the shellfish controller is removed or its object is destroyed, which
			// shows the gather finished.
			yield return new WaitForSeconds( 1.5f );

			// 조개류 채집하는 루틴
			while( ManagerBase<ShellfishManager>.Instance.FindController( shellfishCtrl.ID ) != null && shellfishCtrl.GetGameObject() != null )
			{
				// 손가락 위치 설정 후 대기
				yield return NTAgentHelper.ShowArrowBackAndWait( shellfishCtrl.GetGameObject(), () => ManagerBase<WidgetManager>.Instance.IsWidgetActive( "Target Action Widget" ) );

				// 채집 버튼만 터치 가능하도록 설정
				var targetWidget = ManagerBase<WidgetManager>.Instance.GetWidget<TargetActionWidget>( "Target Action Widget" );
				var button = targetWidget.GetButton( ActionButtonID.WildShellfishGather );
				// Only the gather button accepts touches while the finger animation plays.
				CutsceneUITrigger.SetExclusiveTouchTarget( button.gameObject, false, 0, true );

				// 애니메이션 시작
				StartAnim( PlayAnimation( shellfishCtrl ) );

				// 타겟 액션 위젯이 닫힐 때까지 대기
				yield return NTAgentHelper.WaitUntil( () => ManagerBase<WidgetManager>.Instance.IsWidgetActive( "Target Action Widget" ) == false );

				// 애니메이션 종료
				StopAnim();

				// 타겟 액션 위젯 종료 될 때까지 대기, 아이템 드래그 중에 터치 목표가 닫히는 것을 방지
				yield return NTAgentHelper.WaitUntil( () => ManagerBase<WidgetManager>.Instance.IsWidgetActive( "Target Action Widget" ) == false && ManagerBase<UIManager>.Instance.IsItemDragging() == false );

				// 튜토리얼 UI 상태가 될 때까지 대기
				yield return NTAgentHelper.WaitUntil( () => ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Tutorial );
			}

			// Stop the animation again and release the touch lock in case the loop exited between
			// those steps.
			StopAnim();
			CutsceneUITrigger.ClearExclusiveTouchTarget();

			// 캐릭터 조작을 막기전에 캐릭터의 상태가 Idle 상태일때까지 기다린다.
			yield return NTAgentHelper.WaitUntil( () => player.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE );

			// 위즈 대화 시작
			GameManager.Scene.CameraController.SetLookAtGround( new Vector3( -56, 0, 58 ) );
			yield return NTAgentHelper.TalkAndWait( wiz, "g05_good" );

			// 위즈 이동
			NTAgentHelper.MoveTo( wiz, true, true, new Reactive.TargetWaypoint( "fixed", (int) wiz.agentID.id ) );

			//UI 기본상태
			ManagerBase<UIManager>.Instance.ChangeToBasicState();
		}

		// Saved as closed even when the gathering step was skipped, so the tutorial does not run
		// again.
		bool isLock = true;
		NetworkHelper.SendTutorialSave( 0, QuavaRix.TutorialState.Closed, () => isLock = false );
		yield return NTAgentHelper.WaitUntil( () => !isLock );
	}

	#endregion // ICutscene

	/// <summary>
	/// The finger presses the gather button (the exclusive touch target) again and again while the
	/// shellfish is there; StopAnim ends it.
	/// </summary>
	public IEnumerator PlayAnimation( ShellfishController shellfishCtrl )
	{
		while( CutsceneUITrigger.ExclusiveTarget != null && shellfishCtrl.GetGameObject() != null )
		{
			FingerWidget finger = ManagerBase<WidgetManager>.Instance.ShowWidget( "Finger Widget" ).GetComponent<FingerWidget>();
			finger.target = CutsceneUITrigger.ExclusiveTarget.transform;
			yield return new WaitForSeconds( 0.4f );
			finger.press();
			yield return new WaitForSeconds( 0.4f );
			finger.release();
			yield return new WaitForSeconds( 0.8f );
		}
	}

	#endregion // Public Methods
}
