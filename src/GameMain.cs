/*
 * Starts the game's runtime from a scene object and handles the back key. On Awake it registers
 * every manager singleton with GameManager under a SceneType (All, Town, Outdoor or Indoor) and
 * starts the payload job dispatcher. It also hooks scene loads so that jobs resume after each
 * load. Each frame, Update turns an Escape press into back navigation unless the console is
 * closing or a text input has focus. OnNavigateBack closes one open town UI layer per press, and
 * when none is open it asks whether to quit.
 */
using UnityEngine;
using System;

public class GameMain : MonoBehaviour {
	private static Core.Action<QuestionResult> cxt;
	
	#region Unity Callbacks
	void Awake() {
		RegisterManagers();
		PayloadJobDispatcher.Initialize();

		UnityEngine.SceneManagement.SceneManager.sceneLoaded	+= OnSceneLoaded;
	}
	#endregion

	#region Interface
	void RegisterManagers() {
		// In map tool mode no manager is registered at all.
		if(GameManager.IsMapToolMode()) {
			return;
		}

		// Each line pairs a singleton's Instance with the SceneType it is registered under. The
		// job managers come from LockableManagerBase instead of ManagerBase.
		GameManager.RegisterManager(SceneType.All,		ManagerBase<InputManager>.Instance);
		GameManager.RegisterManager(SceneType.All,		ManagerBase<WorldEventManager>.Instance);
		GameManager.RegisterManager(SceneType.All,		ManagerBase<NetworkManager>.Instance);
		GameManager.RegisterManager(SceneType.All,		LockableManagerBase<SysJobManager>.Instance);
		GameManager.RegisterManager(SceneType.All,		LockableManagerBase<JobManager>.Instance);
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<TimerManager>.Instance);
		GameManager.RegisterManager(SceneType.All,		ManagerBase<DataManager>.Instance);
		GameManager.RegisterManager(SceneType.All,		ManagerBase<ResourceManager>.Instance);
		GameManager.RegisterManager(SceneType.All,		ManagerBase<EventLogManager>.Instance);
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<GridSystem>.Instance);
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<SkyManager>.Instance);
		GameManager.RegisterManager(SceneType.All,		LockableManagerBase<UIJobManager>.Instance);
		GameManager.RegisterManager(SceneType.All,		ManagerBase<WidgetManager>.Instance);
		GameManager.RegisterManager(SceneType.All,		ManagerBase<UIManager>.Instance);
		GameManager.RegisterManager(SceneType.All,		ManagerBase<SoundManager>.Instance);
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<AssetChangesetManager>.Instance);
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<TriggerManager>.Instance);
		
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<DialogManager>.Instance);
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<PerceptionManager>.Instance);
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<QuestManager>.Instance);
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<CutsceneManager>.Instance);
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<PropFXManager>.Instance);
		
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<SiteManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<ShellfishManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<BuildingManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<FarmManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<RanchManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<FactoryManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<FieldDecoManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<FloorTileManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<AnimalManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<LivestockManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<FishManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<WildFishManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<TreeManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<LetterManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<PackageManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<PosyManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<SpecialtyMakerManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<NamePlateManager>.Instance);
		GameManager.RegisterManager(SceneType.Outdoor,  ManagerBase<FacilityManager>.Instance);
		
		GameManager.RegisterManager(SceneType.Indoor,	ManagerBase<InteriorManager>.Instance);
		GameManager.RegisterManager(SceneType.Indoor,	ManagerBase<FurnitureManager>.Instance);
		GameManager.RegisterManager(SceneType.Indoor,	ManagerBase<AquaFishManager>.Instance);
		
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<AvatarManager>.Instance);
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<NPCManager>.Instance);
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<AgentManager>.Instance);
		GameManager.RegisterManager(SceneType.Town,		ManagerBase<CreatureManager>.Instance);
	}
	#endregion
	
	/// <summary>
	/// Resumes jobs after every scene load, single or additive, since the load mode is not checked.
	/// </summary>
	void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode sceneMode) {
		JobHelper.Resume();
	}

	void Update() {
		// A console that has asked to exit is closed, and the rest of this frame's input is
		// skipped, so the same Escape press is not also taken as back.
		if(ConsoleManager.Instance.HasToExit())	{
			ConsoleManager.Instance.Close();
			return;
		}

		// While an NGUI input field holds the selection, Escape is left to that field and no back
		// navigation happens.
		if(UIInput.selection != null) {
			return;
		}

		// Unity also reports the Android back button as Escape.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			TBackNavigation.OnPressBackKey();
		}
	}
    
	void OnNavigateBack() {
        // Back presses before the widget manager is ready are ignored, since the widgets looked up
        // below may not exist yet.
        if (!ManagerBase<WidgetManager>.Instance.IsReady()) {
            return;
        }

		// In a configured town, each press closes only the first open layer found in this order: a
		// non-bubble dialog, the HUD tips, the social submenu, the expanded emotion panel, then
		// the expanded chat. Only when none of them is open does the quit question appear.
		if (GameManager.IsTownScene() && GameManager.IsTownConfigured()) {
			if(!ManagerBase<UIManager>.Instance.IsTutorialMode()) {
				IDialog currentDialog = ManagerBase<DialogManager>.Instance.Current;
				// Bubble talk dialogs are passed over so the back key never dismisses them. In
				// tutorial mode no dialog is closed here at all.
				if (currentDialog != null && !(currentDialog is BubbleTalkDialog)) {
					ManagerBase<DialogManager>.Instance.Close();
					return;
				}
			}
			if (ManagerBase<UIManager>.Instance.IsActiveHudTips()) {
				ManagerBase<UIManager>.Instance.HideHudTips();
				return;
			}

			//서브메뉴가 떠있으면 닫고 리턴
			MainHUDWidget mainHUDWidget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
			if (mainHUDWidget != null && mainHUDWidget.GetSubMenu().IsActive()) {
				mainHUDWidget.HideSocialMenu();
				return;
			}

			EmotionWidget emoticonWidget = ManagerBase<WidgetManager>.Instance.GetWidget<EmotionWidget>("Emotion Widget");
			if (emoticonWidget != null && emoticonWidget.IsExpanded()) {
				emoticonWidget.OnNavigateBack();
				return;
			}

			//챗창이 펼쳐져 있다면 챗창을 복귀 시키고 리턴
			ChatWidget chat = ManagerBase<WidgetManager>.Instance.GetWidget<ChatWidget>("Chat Widget");
			if (chat != null && chat.IsExpanded()) {
				chat.OnNavigateBack();
				return;
			}
		}

		// Outside a configured town scene, the quit question is shown at once. The game quits only
		// on Yes, and any other result leaves it running.
		QuestionWidget question = ManagerBase<WidgetManager>.Instance.ShowWidget("Question Widget") as QuestionWidget;
		question.questionText = StringUtil.GetAppUIString("Question_ApplicationQuit");
		question.applicationQuit = true;
		question.resultCallback =
			GOAction<QuestionResult>.New().
				OnAlways( (result) => {
						if (result == QuestionResult.Yes)
							GameManager.Quit();
					} );
	}
}
