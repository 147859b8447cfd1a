/*
 * Tutorial cutscene that guides the player through getting a theme shop item. Prepare warps
 * outside if needed and waits until outdoors with no UI transition. Play needs tutorial tickets.
 * The guided part runs only if the player holds the first ticket or already owns
 * ThemeShopItemCount of the item. During it, theme shop record 1 alone is flagged as tutorial,
 * touches are limited to one UI target at a time, and the earlier flags are restored afterwards.
 * Whenever tickets exist, the tutorial is then saved as closed and Play waits for the network
 * callback.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using QuavaRix.Blueprint;

public class T_ThemeShop : TutorialBase, ICutscene
{
	#region ICutscene

	/// <summary>
	/// Spawns at the origin with no rotation; returning true reports that a spawn point was given.
	/// </summary>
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
		// 튜토리얼 저장 정보를 얻는다
		var tutorial = ManagerBase<CutsceneManager>.Instance.GetTutorialRef( this );
		// With no tickets, Play ends before the save request, so the tutorial is not marked
		// closed.
		if( tutorial.Ticket == null || tutorial.Ticket.Count == 0 )
		{
			yield break;
		}

		// 튜토리얼에 필요한 정보를 가져온다
		var player = PlayerHelper.GetPlayer();
		var wiz = NTAgentHelper.GetAgent( NpcRefID_Wiz );
		// 이전 소항품의 티켓이 있는지 여부와 이전 소항품의 갯수가 30개 이상인지 여부
		bool hasTicket = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.HasItem( tutorial.Ticket[ 0 ].ItemRef, tutorial.Ticket[ 0 ].Count );
		bool isSpecialty = BlueprintStorage.Instance.Tables.Specialty[ ThemeShopItemRefId ] != null;
		// Whether the item is a Specialty record decides which counter is read. For example, an
		// artifact count of 30 against ThemeShopItemCount 30 enters the guided part even without a
		// ticket, and the ticket pick steps are skipped.
		int hasItemCount = isSpecialty ? ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedSpecialtyMakerCount( ThemeShopItemRefId ) : ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount( ThemeShopItemRefId );
		if( hasTicket || hasItemCount >= ThemeShopItemCount )
		{
			// 켜져있는 소항품 가구 상자 리스트를 저장하고 튜토리얼 소항품 테이블만 활성화한다
			var activeShops = new List<int>();
			// Every record whose Tutorial flag was on is remembered, then only key 1 is left
			// flagged. The flags are put back after the farewell talk.
			foreach( var shop in BlueprintStorage.Instance.Tables.ThemeShop.Records )
			{
				if( shop.Value.Tutorial )
				{
					activeShops.Add( shop.Key );
				}
				shop.Value.Tutorial = shop.Key == 1;
			}

			// 캐릭터 조작을 막기전에 캐릭터의 상태가 Idle 상태일때까지 기다린다
			yield return NTAgentHelper.WaitUntil( () => player.GetCurrentCharacterState() == E_CHARACTER_STATE.IDLE );

			// 위즈 위치 설정
			NTAgentHelper.SetPosition( NTAgentHelper.GetAgent( NpcRefID_Wiz ), new Vector2( -27.5f, -3.5f ) );

			// 지난 소항품 이동 대화
			yield return new WaitForSeconds( 1f );
			GameManager.Scene.CameraController.SetLookAtTarget( wiz.character.transform );
			yield return NTAgentHelper.TalkAndWait( wiz, "g_themeshop_hello" );

			// 상점 버튼 활성화
			var hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>( "Main HUD Widget" );
			ShowShopButton();
			CutsceneUITrigger.SetExclusiveTouchTarget( hud.GetPropStoreTarget().gameObject );
			yield return NTAgentHelper.WaitUntil( () => ManagerBase<WidgetManager>.Instance.IsWidgetActive( "Prop Store Widget" ) );

			// 소항품 테마 보기 ( 소항품 테마 보기는 튜토리얼 슬롯인 첫번째(index 0)가 보이도록 설정되어 있음 )
			var shopWidget = ManagerBase<WidgetManager>.Instance.GetWidget<PropStoreWidget>( "Prop Store Widget" );
			var themeview = shopWidget.pickSetGrid.transform.GetChild( 0 );

			// Only a ticket holder is taken through the pick widget. After it closes, Play waits
			// until the owned count reaches ThemeShopItemCount.
			if( hasTicket )
			{
				CutsceneUITrigger.SetExclusiveTouchTarget( themeview.Find( "BG" ).gameObject );
				yield return NTAgentHelper.WaitUntil( () => themeview.Find( "SelectPick" ).gameObject.activeSelf );

				// 소항품 골라보기
				CutsceneUITrigger.SetExclusiveTouchTarget( themeview.Find( "SelectPick/1" ).gameObject );
				yield return NTAgentHelper.WaitUntil( () => ManagerBase<WidgetManager>.Instance.IsWidgetActive( "Prop Theme Pick Widget" ) );
				var pickWidget = ManagerBase<WidgetManager>.Instance.GetWidget<PropThemePickWidget>( "Prop Theme Pick Widget" );
				CutsceneUITrigger.SetExclusiveTouchTarget( pickWidget.transform.Find( "Child/BG" ).gameObject );

				// 소항품 리스트가 갱신 될 때 까지 기다림
				yield return NTAgentHelper.WaitUntil( () => !ManagerBase<WidgetManager>.Instance.IsWidgetActive( "Prop Theme Pick Widget" ) );
				yield return NTAgentHelper.WaitUntil( () => isSpecialty ? ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedSpecialtyMakerCount( ThemeShopItemRefId ) >= ThemeShopItemCount : ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount( ThemeShopItemRefId ) >= ThemeShopItemCount );
			}

			// 소항품 이동 대화
			yield return NTAgentHelper.TalkAndWait( wiz, "g_themeshop_try", false );

			// 소항품 테마 선택
			shopWidget = ManagerBase<WidgetManager>.Instance.GetWidget<PropStoreWidget>( "Prop Store Widget" );
			themeview = shopWidget.pickSetGrid.transform.GetChild( 0 );
			CutsceneUITrigger.SetExclusiveTouchTarget( themeview.Find( "BG" ).gameObject );

			// 목록 갱신이 일어날 때까지 기다린다
			yield return NTAgentHelper.WaitUntil( () => shopWidget.itemGrid.gameObject.activeSelf && shopWidget.itemGrid.transform.childCount > 0 );

			// 소항품 구입
			PropStoreSlot itemview = null;
			// Play polls the item grid once per frame until a slot for ThemeShopItemRefId appears.
			// The break leaves only the foreach, so one more frame passes after the slot is found.
			while( itemview == null )
			{
				foreach( Transform child in shopWidget.itemGrid.transform )
				{
					if( child.GetComponent<PropStoreSlot>().itemData.ItemRefId == ThemeShopItemRefId )
					{
						itemview = child.GetComponent<PropStoreSlot>();
						break;
					}
				}
				yield return null;
			}
			// The count is snapshotted just before the exchange. The wait below ends when the
			// count differs from it, for example moving from 30 to 31.
			hasItemCount = isSpecialty ? ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedSpecialtyMakerCount( ThemeShopItemRefId ) : ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount( ThemeShopItemRefId );

			// 교환하기를 강제로 누르게 한다
			CutsceneUITrigger.SetExclusiveTouchTarget( itemview.transform.Find( "Child/Exchange" ).gameObject );
			yield return NTAgentHelper.WaitUntil( () => isSpecialty ? hasItemCount != ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedSpecialtyMakerCount( ThemeShopItemRefId ) : hasItemCount != ManagerBase<DataManager>.Instance.GetMyAvatar().GetUnusedArtifactItemCount( ThemeShopItemRefId ) );

			// 상점 닫기
			CutsceneUITrigger.SetExclusiveTouchTarget( shopWidget.transform.Find( "Child/ClosePanel/ClosePopUp" ).gameObject );
			yield return NTAgentHelper.WaitUntilBasicUIState();

			// 위즈 퇴장
			yield return NTAgentHelper.TalkAndWait( wiz, "g_themeshop_bye" );
			// Record 1 is unflagged first, so it ends up flagged only if it was among the recorded
			// active shops.
			BlueprintStorage.Instance.Tables.ThemeShop[ 1 ].Tutorial = false;
			foreach( var index in activeShops )
			{
				BlueprintStorage.Instance.Tables.ThemeShop[ index ].Tutorial = true;
			}
			NTAgentHelper.MoveTo( wiz, true, true, new Reactive.TargetPos( -38.5f, -22.5f ) );
			yield return NTAgentHelper.WaitUntil( () => wiz.character.IsArrived() );
		}

		bool isLock = true;
		// isLock is cleared only by the save callback, so the cutscene does not finish until the
		// server answers.
		NetworkHelper.SendTutorialSave( 0, QuavaRix.TutorialState.Closed, () => isLock = false );
		yield return NTAgentHelper.WaitUntil( () => !isLock );
	}

	#endregion // ICutscene
}
