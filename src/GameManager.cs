using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's hub. Each scene main hands its lifecycle calls here (Awake, Start, Update, the
/// application events), and GameManager passes them on to the managers registered for the current
/// kind of scene. It also holds what lives across scenes: the account, the server connection
/// data, the entry meta, the persistent GameMain and tool objects, and the current world scene.
/// </summary>
public static class GameManager
{
	public enum Modes
	{
		Normal,
		/// <summary>The player is in the basement: no other players see what happens there.</summary>
		Basement,
		/// <summary>Editing maps: no managers run.</summary>
		MapTool,
	}

	private class Registration
	{
		public SceneType sceneTypes;
		public ManagerBase manager;
	}

	private static readonly List<Registration> managers = new List<Registration>();

	private static SceneType currentScene = SceneType.None;
	private static TownScenePhase currentTownScenePhase = TownScenePhase.None;
	private static bool townConfigured;
	private static WorldScene scene;
	private static GameMain gameMain;
	private static InGameTools tools;

	public static readonly AccountInfo Account = new AccountInfo();
	public static readonly ConnectionInfo Connection = new ConnectionInfo();

	public static EntryMetaInfo EntryMeta;
	public static DateTime EntryMetaUpdatedAt;

	public static Modes CurrentMode = Modes.Normal;

	/// <summary>
	/// The main behaviour of the scene that runs now (FrontendSceneMain, TownSceneMain, ...).
	/// </summary>
	public static MonoBehaviour SceneMain { get; private set; }

	public static SceneType CurrentScene
	{
		get { return currentScene; }
	}

	public static TownScenePhase CurrentTownScenePhase
	{
		get { return currentTownScenePhase; }
	}

	/// <summary>
	/// The behaviour that outlives scene loads, for coroutines that must go on across them.
	/// </summary>
	public static GameMain GameMain
	{
		get
		{
			EnsureGameMain();
			return gameMain;
		}
	}

	/// <summary>
	/// The image, photo and ad tools, made once with the game.
	/// </summary>
	public static InGameTools Tools
	{
		get
		{
			if (tools == null)
			{
				GameObject go = new GameObject("InGameTools");
				UnityEngine.Object.DontDestroyOnLoad(go);
				tools = go.AddComponent<InGameTools>();
				tools.profileStorage = go.AddComponent<ImageStorage>();
				tools.profileHQStorage = go.AddComponent<ImageStorage>();
				tools.profileDownloader = ImageDownloader.Create(go, tools.profileStorage);
				tools.profileHQDownloader = ImageDownloader.Create(go, tools.profileHQStorage);
				tools.imageDownloader = ImageDownloader.Create(go, go.AddComponent<ImageStorage>());
				tools.profileUploader = go.AddComponent<ImageUploader>();
				tools.profileHQUploader = go.AddComponent<ImageUploader>();
				tools.photoSelector = go.AddComponent<PhotoSelector>();
				go.AddComponent<UnityAds>();
				tools.ads = go.AddComponent<RewardAds>();
			}
			return tools;
		}
	}

	/// <summary>
	/// The objects of the scene that runs now; a scene that has none of its own gets an empty one.
	/// </summary>
	public static WorldScene Scene
	{
		get
		{
			if (scene == null)
			{
				scene = WorldScene.FindOrCreate();
			}
			return scene;
		}
	}

	// The managers woken at least once (their Awake made what they hold).
	private static readonly HashSet<ManagerBase> wokenManagers = new HashSet<ManagerBase>();

	/// <summary>
	/// Registers a manager for a mask of scene kinds; it is woken, started and updated only while
	/// the current scene is one of them. A manager is registered once.
	/// </summary>
	public static void RegisterManager(SceneType sceneTypes, ManagerBase manager)
	{
		if (managers.Exists(r => r.manager == manager))
		{
			return;
		}
		managers.Add(new Registration { sceneTypes = sceneTypes, manager = manager });
	}

	/// <summary>
	/// Called from a scene main's Awake: makes the managers (GameMain registers them), takes the
	/// scene's kind from its main, and wakes the managers of that kind.
	/// </summary>
	public static void Awake(MonoBehaviour sceneMain)
	{
		SceneMain = sceneMain;
		currentScene = SceneTypeOf(sceneMain);
		if (currentScene != SceneType.TownIdle)
		{
			scene = WorldScene.FindOrCreate();
		}

		// GameMain's Awake registers the managers the first time it is made.
		EnsureGameMain();

		foreach (ManagerBase manager in ActiveManagers())
		{
			manager.Awake();
			wokenManagers.Add(manager);
		}
	}

	public static void Start()
	{
		foreach (ManagerBase manager in ActiveManagers())
		{
			manager.Start();
		}
	}

	/// <summary>
	/// The managers of the outdoor or an interior run their frames once the town is configured,
	/// since what they update is made by the town's setup.
	/// </summary>
	public static void Update()
	{
		foreach (Registration r in managers)
		{
			IUpdatable updatable = r.manager as IUpdatable;
			bool placeManager = (r.sceneTypes & SceneType.TownIdle) == 0 && (r.sceneTypes & SceneType.Town) != 0;
			if (updatable != null && (r.sceneTypes & currentScene) != 0 && (!placeManager || townConfigured))
			{
				updatable.Update();
			}
		}
	}

	public static void OnApplicationFocus(bool focus)
	{
		ManagerBase<NetworkManager>.Instance.OnApplicationFocus(focus);
	}

	/// <summary>
	/// The local data is saved when the application goes to the background, since it may not come
	/// back.
	/// </summary>
	public static void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			ManagerBase<DataManager>.Instance.GetLocal().Save();
		}
	}

	public static void OnApplicationQuit()
	{
		ManagerBase<NetworkManager>.Instance.OnApplicationQuit();
		ManagerBase<DataManager>.Instance.GetLocal().Save();
	}

	public static void Quit()
	{
		Application.Quit();
	}

	public static bool IsMapToolMode()
	{
		return CurrentMode == Modes.MapTool;
	}

	/// <summary>
	/// Back to the normal mode, or into the basement.
	/// </summary>
	public static void ResetGameMode(bool basement)
	{
		CurrentMode = basement ? Modes.Basement : Modes.Normal;
	}

	/// <summary>
	/// A flag kept in the local data under its own name; null when it was never set.
	/// </summary>
	public static object FindData(string key)
	{
		if (PlayerPrefs.HasKey(key) == false)
		{
			return null;
		}
		return ManagerBase<DataManager>.Instance.GetLocal().GetData(key, false);
	}

	/// <summary>
	/// Leaves the current scene for the named one. Leaving the town unloads the town managers;
	/// going back to the front end also unloads the game. The main job queue waits until the new
	/// scene resumes it.
	/// </summary>
	public static void LoadLevel(string sceneName)
	{
		if (IsTownScene())
		{
			SetCurrentTownScenePhase(TownScenePhase.Unactivating);
			foreach (Registration r in managers)
			{
				if ((r.sceneTypes & SceneType.Town) != 0)
				{
					r.manager.UnloadTown();
				}
			}
			SetCurrentTownScenePhase(TownScenePhase.Unactivated);
		}

		townConfigured = false;
		currentScene = SceneType.None;
		scene = null;
		JobHelper.Pause();
		AsyncOperation load = SceneManager.LoadSceneAsync(sceneName);
		if (sceneName == SceneHelper.FrontendMenuScene)
		{
			// The game's data goes when the town's objects have gone (the HUD reads it each frame).
			load.completed += (op) =>
			{
				foreach (Registration r in managers)
				{
					// A manager never woken (no town yet) has no game to unload.
					if (wokenManagers.Contains(r.manager))
					{
						r.manager.UnloadGame();
					}
				}
			};
		}
	}

	#region Town scene
	/// <summary>
	/// Called by the town scene before Awake: takes the scene's world objects.
	/// </summary>
	public static void InitWorldScene()
	{
		scene = WorldScene.FindOrCreate();
		currentScene = SceneType.TownIdle;
	}

	/// <summary>
	/// Makes a town, building and interior the current place. With no interior the player is
	/// outdoors, otherwise indoors.
	/// </summary>
	public static void SetCurrentScene(long townID, InstanceID buildingID, int buildingRefID, InstanceID interiorID, int interiorRefID, int mapType)
	{
		WorldSceneData worldScene = ManagerBase<DataManager>.Instance.GetWorldScene();
		worldScene.TownID = townID;
		worldScene.BuildingID = buildingID;
		worldScene.BuildingRefID = buildingRefID;
		worldScene.InteriorID = interiorID;
		worldScene.InteriorRefID = interiorRefID;
		worldScene.MapType = mapType;

		SetCurrentSceneType(worldScene.IsOutdoor() ? SceneType.Outdoor : SceneType.Indoor);
		if (worldScene.IsOutdoor())
		{
			ShowOutdoor(true);
		}
	}

	public static void SetCurrentSceneType(SceneType sceneType)
	{
		currentScene = sceneType;
	}

	/// <summary>
	/// Builds the outdoor world of the given map for the current town.
	/// </summary>
	public static void RebuildWorldScene(int mapType)
	{
		ManagerBase<DataManager>.Instance.GetWorldScene().MapType = mapType;
		Scene.Rebuild();
		SetCurrentSceneType(SceneType.Outdoor);
	}

	public static int GetMapType()
	{
		return ManagerBase<DataManager>.Instance.GetWorldScene().MapType;
	}

	/// <summary>
	/// A new town starts unconfigured while it is prepared.
	/// </summary>
	public static void SetCurrentTownScenePhase(TownScenePhase phase)
	{
		currentTownScenePhase = phase;
		if (phase == TownScenePhase.Prepare)
		{
			townConfigured = false;
		}
	}

	public static void SetTownConfigured()
	{
		townConfigured = true;
		SetCurrentTownScenePhase(TownScenePhase.Loaded);
	}

	public static bool IsTownScene()
	{
		return (currentScene & SceneType.Town) != 0;
	}

	public static bool IsTownConfigured()
	{
		return IsTownScene() && townConfigured;
	}

	/// <summary>
	/// The town is configured and the player is outdoors or in an interior.
	/// </summary>
	public static bool IsTownActive()
	{
		return IsTownConfigured() && (currentScene & (SceneType.Outdoor | SceneType.Indoor)) != 0;
	}

	/// <summary>
	/// Before an interior is entered, the outdoor objects go out of sight; their controllers stay
	/// for the way back (LeaveBuildingJob finds the building's), and SetCurrentScene shows them
	/// again outdoors.
	/// </summary>
	public static void UnloadOutdoor()
	{
		ShowOutdoor(false);
	}

	private static void ShowOutdoor(bool show)
	{
		Scene.WildGroup.SetActive(show);
		Scene.AnimalGroup.SetActive(show);
	}

	public static void UnloadIndoor()
	{
		UnloadTownManagers(SceneType.Indoor);
	}

	/// <summary>
	/// Unloads what the outdoor and indoor managers hold, when the town is left for another, and
	/// the avatars in it (the visitors, registered with the town's managers).
	/// </summary>
	public static void UnloadPlaces()
	{
		UnloadTownManagers(SceneType.Outdoor);
		UnloadIndoor();
		ManagerBase<AvatarManager>.Instance.UnloadTown();
	}

	/// <summary>
	/// Logs the scene event for the event log and sends it to the world's listeners.
	/// </summary>
	public static void OnSceneEvent(E_WORLD_EVENT eventType, string log, object eventArgs)
	{
		ManagerBase<EventLogManager>.Instance.SetSceneData(EventKeys.SceneEvent, log);
		ManagerBase<WorldEventManager>.Instance.SendEvent(eventType, eventArgs);
	}
	#endregion

	/// <summary>
	/// Frees what nothing holds any more after a scene change; asset memory here is plain managed
	/// memory, so this is a garbage collection.
	/// </summary>
	public static void UnloadUnusedAssets(bool collect, bool waitForFinalizers)
	{
		if (collect)
		{
			GC.Collect();
		}
		if (waitForFinalizers)
		{
			GC.WaitForPendingFinalizers();
		}
	}

	private static void UnloadTownManagers(SceneType sceneType)
	{
		foreach (Registration r in managers)
		{
			if (r.sceneTypes == sceneType)
			{
				r.manager.UnloadTown();
			}
		}
	}

	private static void EnsureGameMain()
	{
		if (gameMain == null)
		{
			GameObject go = new GameObject("GameMain");
			UnityEngine.Object.DontDestroyOnLoad(go);
			// The back key goes to GameMain when no screen above it takes it.
			go.AddComponent<TBackNavigation>();
			gameMain = go.AddComponent<GameMain>();
		}
	}

	private static List<ManagerBase> ActiveManagers()
	{
		List<ManagerBase> active = new List<ManagerBase>();
		foreach (Registration r in managers)
		{
			if ((r.sceneTypes & currentScene) != 0)
			{
				active.Add(r.manager);
			}
		}
		return active;
	}

	private static SceneType SceneTypeOf(MonoBehaviour sceneMain)
	{
		if (sceneMain is FrontendSceneMain)
		{
			return SceneType.FrontendMenu;
		}
		if (sceneMain is DownloadSceneMain)
		{
			return SceneType.Download;
		}
		if (sceneMain is AvatarSceneMain)
		{
			return SceneType.Avatar;
		}
		return SceneType.TownIdle;
	}
}
