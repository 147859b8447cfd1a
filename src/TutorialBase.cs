/*
 * Abstract base for tutorial cutscenes. It gathers the shared reference-ID constants, shortcuts to
 * singleton managers, and HUD reveal helpers that set a show flag and then call the main HUD. It
 * also provides a single-slot finger animation coroutine driven by StartAnim and StopAnim, a
 * default play condition, and two ways to play a movie prefab loaded from the GameData bundle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class TutorialBase : NTAgentHelper
{
	#region Fields

	// NTAgent
	public const int NpcRefID_TrainStation = 1000;					// 센터역
	public const int NpcRefID_Wiz = 2001;							// 위즈 (대화)
	public const int NpcRefID_Pierre = 1053;						// 피에르 (대화)
	public const int NpcRefID_El = 5000;							// 엘 (대화)
	public const int NpcRefID_Kyle = 2007;							// 카일 (일)

	// Factory
	public const int FactoryRefID_ForageMixer = 1011;				// 사료 합성기
	public const int FactoryRefID_Bakery = 1012;					// 빵집

	// FieldDeco
	public const int FieldDecoRefID_Cart = 50012;					// 손수레

	// Site
	public const int SiteRefID = 1013;								// 빈 땅

	// Dock
	public const int DockRefID = 2010;								// 선착장

	// Item
	public const int ItemRefID_Wheat = 20101;						// 밀
	public const int ItemRefID_Bread = 20120;						// 완성된 빵
	public const int LivestockRefID_Cow = 5955;						// 젖소
	public const int ItemRefID_CowFeed = 20122;						// 젖소먹이

	// Prop
	public const int PropRefID_Farm = 1009;							// 팜 타일
	public const int bakeryTutorialID = 102;                        // 빵집 튜토리얼 ID

	// Field
	public const int RanchRefID = 1008;								// 낙농

	// Boat
	public const int BoatItemRefID = 9411;							// WIN 배 아이템 ID

	// ThemeShop
	public const int ThemeShopRefId = 1;							// 기본 소항품 가구상자 ID
	public const int ThemeShopItemRefId = 58183;					// 소항품 가구상자에서 얻을 수 있는 소항품 ID
	public const int ThemeShopItemCount = 30;						// 소항품 갯수

	// ClosetRefID
	public const int ClosetRefID = 80018;                           // 옷장 Interior Ref ID

	// Quest
	public const int QuestRefID = 20000;							// 여행의 시작 퀘스트 ID

	/// <summary>
	/// Static shortcuts to the manager singletons, for use by derived tutorials.
	/// </summary>
	protected static DataManager DataMgr
	{
		get { return ManagerBase<DataManager>.Instance; }
	}

	protected static UIManager UIMgr
	{
		get { return ManagerBase<UIManager>.Instance; }
	}

	protected static WidgetManager WidgetMgr
	{
		get { return ManagerBase<WidgetManager>.Instance; }
	}

	#endregion // Fields

	#region Public Methods

	public void ShowShopButton()
	{
		showHudShopButton = true;
		var hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>( "Main HUD Widget" );
		hud.ShowShopButton();
	}

	public void ShowSocialButton()
	{
		showHudSocialButton = true;
		// Revealing the social button also resets the Social tab to index 0 and the panel offset
		// to zero.
		ManagerBase<UIManager>.Instance.SetTabIndex( UITabs.Social, 0 );
		ManagerBase<UIManager>.Instance.SetPanelOffset( Vector2.zero );
		var hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>( "Main HUD Widget" );
		hud.ShowSocialButton();
	}

	public void ShowHomeButton()
	{
		showHudBackMyTownButton = true;
		var hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>( "Main HUD Widget" );
		hud.ShowBackMyTownButton();
	}
	public void ShowQuestWidget()
	{
		showHudQuest = true;
		ManagerBase<WidgetManager>.Instance.ShowWidget( "Quest Widget" );
	}

	/// <summary>
	/// Clears all four show flags, shrinks the HUD bottom and hides the side widgets.
	/// </summary>
	public void HideWidgets()
	{
		showHudShopButton = false;
		showHudSocialButton = false;
		showHudBackMyTownButton = false;
		showHudQuest = false;
		var hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>( "Main HUD Widget" );
		hud.ShrinkBottom();
		ManagerBase<UIManager>.Instance.HideSideWidgets( true );
	}

	public void StartAnim( IEnumerator playAnimation )
	{
		// Only one animation runs at a time. A StartAnim call while one is active is ignored, so
		// StopAnim must come first to switch animations.
		if( animCoroutine == null )
		{
			animCoroutine = (UnityEngine.Coroutine) PlayAndWait( playAnimation );
		}
	}

	public void StopAnim()
	{
		if( animCoroutine != null )
		{
			StopRoutine( animCoroutine );
			animCoroutine = null;
		}
		// Both widgets are hidden even when no coroutine was running, so repeated StopAnim calls
		// only hide them again.
		ManagerBase<WidgetManager>.Instance.HideWidget( "Finger Widget" );
		ManagerBase<WidgetManager>.Instance.HideWidget( "Effect Widget" );
	}

	public virtual bool IsCanPlay()
	{
		// Play needs a loaded avatar, a configured town, and the player being in their own town.
		return ManagerBase<DataManager>.Instance.GetMyAvatar() != null && GameManager.IsTownConfigured() && ManagerBase<DataManager>.Instance.IsInMyTown();
	}

	/// <summary>
	/// Unlike PlayMovie, this forces multiPlay on and yields until PlayMovies completes. Both
	/// return quietly when no scene is set or the prefab is missing.
	/// </summary>
	public IEnumerator StartMovie( string name )
	{
		// 씬이 정해지지 않았으면 플레이 시키지 않음
		if( GameManager.CurrentScene == SceneType.None )
		{
			yield break;
		}

		// For example, name "intro" loads "Movie/intro.prefab".
		var filename = string.Format( "Movie/{0}.prefab", name );
		var prefab = ResourceHelper.LoadPrefab( E_BUNDLE_TYPE.GameData, -1, filename );
		if( prefab == null )
		{
			// 동영상 없으면 종료
			yield break;
		}

		var movieObject = GameObject.Instantiate( prefab );
		var movie = movieObject.GetComponent<MovieController>();
		movie.multiPlay = true;
		// The finish action destroys the instantiated movie object, so each call cleans up its own
		// instance.
		movie.onFinish = GOAction
			.New( movie.gameObject )
			.OnLive( () =>
			{
				GameObject.Destroy( movie.gameObject );
			} );

		yield return movie.StartCoroutine( movie.PlayMovies() );
	}

	public static void PlayMovie( string name, bool multiPlay = false )
	{
		// 씬이 정해지지 않았으면 플레이 시키지 않음
		if( GameManager.CurrentScene == SceneType.None )
		{
			return;
		}

		var filename = string.Format( "Movie/{0}.prefab", name );
		var prefab = ResourceHelper.LoadPrefab( E_BUNDLE_TYPE.GameData, -1, filename );
		if( prefab == null )
		{
			// 동영상 없으면 종료
			return;
		}

		var movieObject = GameObject.Instantiate( prefab );
		var movie = movieObject.GetComponent<MovieController>();
		movie.multiPlay = multiPlay;
		movie.onFinish = GOAction
			.New( movie.gameObject )
			.OnLive( () =>
			{
				GameObject.Destroy( movie.gameObject );
			} );

		// The coroutine is started on the movie itself, and the caller returns without waiting for
		// playback.
		movie.StartCoroutine( movie.PlayMovies() );
	}
	#endregion // Public Methods

	#region Private Methods

	/// <summary>
	/// Null means no finger animation is running; StartAnim and StopAnim keep this in step.
	/// </summary>
	private UnityEngine.Coroutine animCoroutine = null; // 지연된 애니메이션 루틴
	protected int animIdx = 2; // 애니메이션 번호

	#endregion // Private Methods

	#region Fields

	/// <summary>
	/// Public record of which HUD parts the tutorial has revealed. The Show helpers set the
	/// matching flag and HideWidgets clears them all.
	/// </summary>
	public bool showHudShopButton;
	public bool showHudSocialButton;
	public bool showHudBackMyTownButton;
	public bool showHudQuest;

	#endregion // Fields
}
