/*
 * Runs the startup flow of the front-end scene as a chain of UniRx observables and leaves the
 * player logged in with assets ready. Start concatenates two phases. Phase one fetches entry
 * metadata, brings up the hub, shows the title, logs in, and checks countries and the client
 * version. Phase two checks the login popup and connects to the entry server, checks the linked
 * accounts, and begins the game auth session. Each step emits one success and completes, or calls
 * OnError, which stops the whole chain. Once login finishes, another scene calls
 * ContinueToLoadAssets to download bundles, preload data and enter the town.
 */
using Core;
using MiniJSON;
using QuavaRix;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Holds the scene's UI references and the startup steps. It must sit on a GameObject, because the
/// coroutine steps run through its StartCoroutine.
/// </summary>
public class FrontendSceneMain : MonoBehaviour
{
    public GameObject background;
    public GameObject title;
    public Transform progressView;
    public Transform version;
    public Transform inputID;
    public Transform inputTesterCode;
    public Transform inputUrl;
    public Transform csButton;
    public GameObject userID;

    /// <summary>
    /// Read only by Update. When it is non-null and reports an opaque background, the scene
    /// background is hidden so the two do not draw together.
    /// </summary>
    DownloadScreen downloadScreen;
    /// <summary>
    /// While true, WaitForPauseFlag holds phase two before language setup and game login.
    /// </summary>
    bool pause;
    /// <summary>
    /// Set when a tester code is submitted. LoginCylarixHub checks it after a successful hub login
    /// to decide whether saved user data is deleted.
    /// </summary>
    string submitedCode;
    /// <summary>
    /// Static, so the user ID recorded in phase two is kept across reloads of this scene.
    /// GetObservable_ConnectEntryServerIfAccountSwitched compares against it to see whether the
    /// account checks changed the user.
    /// </summary>
    static long startUserID = 0;


    #region Event Callback
    /// <summary>
    /// Saved settings are applied before GameManager.Awake runs, so the manager starts with the
    /// player's audio, resolution and loading options. The ID, URL, tester code, user ID and
    /// support widgets all start hidden; the login step later reveals only the user ID label.
    /// </summary>
    public void Awake()
    {
        LoadSavedSetting();

        GameManager.SetCurrentTownScenePhase(TownScenePhase.None);
        GameManager.Awake(this);

        var safeArea = GUIUtil.GetSafeArea();
        Debug.LogFormat("Screen: {0},{1},{2},{3}", 0, 0, Screen.width, Screen.height);
        Debug.LogFormat("SafeArea: {0},{1},{2},{3}", safeArea.xMin, safeArea.yMin, safeArea.xMax, safeArea.yMax);
        inputID.gameObject.SetActive(false);
        inputUrl.gameObject.SetActive(false);
        inputTesterCode.gameObject.SetActive(false);
        userID.gameObject.SetActive(false);
        csButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each GetData call passes the current value as the fallback, so a key never saved keeps the
    /// built-in default. Screen width falls back to the live Screen.width instead.
    /// </summary>
    void LoadSavedSetting()
    {
        // BGM
        GameConfig.CurrentSetting.BackgroundMusic = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Setting_Music, GameConfig.CurrentSetting.BackgroundMusic);
        // FX Sound
        GameConfig.CurrentSetting.FXSound = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Setting_FXSound, GameConfig.CurrentSetting.FXSound);
        // Double touch dialog.
        GameConfig.CurrentSetting.DiaDoubleTouch = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Setting_DiaDoubleTouch, GameConfig.CurrentSetting.DiaDoubleTouch);
        // Resolution Mode
        GameConfig.CurrentSetting.ScreenResMode = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Setting_ScreenResolutionMode, GameConfig.CurrentSetting.ScreenResMode);
        // Screen Width
        GameConfig.CurrentSetting.ScreenWidth = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Setting_ScreenWidth, Screen.width);
        // Asynchronous Loading
        GameConfig.CurrentSetting.AsyncLoading = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Setting_AsyncLoading, GameConfig.CurrentSetting.AsyncLoading);
        // KeepAlive
        GameConfig.CurrentSetting.KeepAlive = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Setting_KeepAlive, GameConfig.CurrentSetting.KeepAlive);
        // Show posy rain
        GameConfig.CurrentSetting.ShowPosyRain = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Setting_ShowPosyRain, GameConfig.CurrentSetting.ShowPosyRain);
        // The app stops running while unfocused and the device is kept awake. The resolution is
        // applied last, after ScreenResMode and ScreenWidth have been loaded.
        Application.runInBackground = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SetScreenResolution();
    }

    /// <summary>
    /// Mode 1 on a screen wider than 1920 picks the largest preset strictly below the screen width.
    /// Mode 2 uses the saved width. In both cases the height comes from integer math that keeps the
    /// current aspect ratio, and the result is set as non-fullscreen. Any other mode leaves the
    /// resolution alone.
    /// </summary>
    void SetScreenResolution()
    {
        int[] resolution = { 1280, 1600, 1920, 2560 };
        if (GameConfig.CurrentSetting.ScreenResMode == 1 && Screen.width > 1920) // Auto && High-resolution
        {
            int index = -1;

            // Scanning from the largest preset down finds the biggest one that fits. For a
            // 2880x1620 screen, 2560 is chosen and the height is 2560*1620/2880 = 1440. A
            // 1920-wide screen never gets here, because the guard needs a width above 1920.
            for (int i = resolution.Length - 1; i >= 0; i--)
            {
                if (resolution[i] < Screen.width)
                {
                    index = i;
                    break;
                }
            }

            if (index != -1)
            {
                int width = resolution[index];
                int height = width * Screen.height / Screen.width;
                Screen.SetResolution(width, height, false);
            }
        }
        else if (GameConfig.CurrentSetting.ScreenResMode == 2) // User specified
        {
            // No bounds check is made on the saved width. The height always scales with the
            // current screen, so a 1600 width on a 2560x1440 screen gives 1600*1440/2560 = 900.
            int width = GameConfig.CurrentSetting.ScreenWidth;
            int height = width * Screen.height / Screen.width;
            Screen.SetResolution(width, height, false);
        }
    }

    /// <summary>
    /// Runs at most once, since it activates the title before loading it. The texture comes from
    /// the folder of the current locale and falls back to the English folder when none is found,
    /// then fades in from alpha 0 to 1 over half a second.
    /// </summary>
    void LoadGameTitle()
    {
        if (!title.activeSelf)
        {
            title.SetActive(true);
            Texture2D tex = Resources.Load<Texture2D>(string.Format("Textures/{0}/GameTitle", Locale.Current.Lang));
            if (tex == null)
            {
                tex = Resources.Load<Texture2D>(string.Format("Textures/{0}/GameTitle", Language.en));
            }
            UITexture uiTex = title.GetComponent<UITexture>();
            uiTex.mainTexture = tex;
            uiTex.alpha = 0;
            uiTex.MakePixelPerfect();
            LeanTween.value(this.gameObject, (float a) => { uiTex.alpha = a; }, uiTex.alpha, 1, 0.5f).setEaseOutCubic();
        }
    }

    void DisplayVersion()
    {
        UILabel label = version.GetComponent<UILabel>();

        label.text = GameConfig.GetVersionString();
    }

    /// <summary>
    /// Shows the startup bar and animates it from 0 to full over 0.6 seconds as a splash effect. It
    /// swaps the percentage label for the startup label, which StartLoadingProgress later reverses.
    /// </summary>
    void StartStartUpProgress()
    {
        progressView.gameObject.SetActive(true);
        UIProgressBar pbar = progressView.Find("Progress").GetComponent<UIProgressBar>();
        pbar.value = 0;
        LeanTween.value(this.gameObject, (float a) => { pbar.value = a; }, pbar.value, 1, 0.6f).setEaseOutCubic();
        progressView.Find("Progress/Label").gameObject.SetActive(false);
        progressView.Find("Progress/StartUp").gameObject.SetActive(true);
    }

    /// <summary>
    /// Resets the bar to zero and brings back the percentage label, so download progress from
    /// UpdateProgress starts from an empty bar.
    /// </summary>
    void StartLoadingProgress()
    {
        UIProgressBar pbar = progressView.Find("Progress").GetComponent<UIProgressBar>();
        pbar.value = 0;
        progressView.Find("Progress/Label").gameObject.SetActive(true);
        progressView.Find("Progress/StartUp").gameObject.SetActive(false);
    }

    /// <summary>
    /// Callback from bundle downloads. Negative progress values are ignored. Otherwise the overall
    /// fraction is the bytes already finished plus the done share of the current bundle, over the
    /// loader's total. For example, 40 MB done, plus 0.5 of a 20 MB bundle, over 100 MB gives 0.5.
    /// </summary>
    void UpdateProgress(string bundleName, AssetBundleLoader.AssetProgress abProgress)
    {
        if (abProgress.progress >= 0) // Download AssetBundle
        {
            Transform trans = progressView.Find("Progress");
            var loader = ResourceHelper.GetAssetBundleLoader();
            float progress = (abProgress.totalDownloadedSize + (abProgress.progress * abProgress.size)) / loader.totalDownloadSize;
            trans.GetComponent<UIProgressBar>().value = progress;
        }
    }

    /// <summary>
    /// Enables input, announces the scene change, resumes queued jobs and starts the music. It
    /// loads app blueprints only once, and starts the Facebook SDK early so
    /// CheckFacebookExternalAccount usually finds it ready.
    /// </summary>
    void Start()
    {
        ManagerBase<InputManager>.Instance.EnableAllInput();
        progressView.gameObject.SetActive(false);
        GameManager.Start();
        ManagerBase<WorldEventManager>.Instance.SendEvent(E_WORLD_EVENT.SCENE_CHANGED, new SceneChangedEventArgs(SceneType.FrontendMenu));
        JobHelper.Resume();

        ManagerBase<SoundManager>.Instance.PlayBgmAndAmbienceSound();
        if (!AppBlueprintStorage.Instance.IsLoaded())
        {
            AppBlueprintStorage.Instance.Load();
        }

        DisplayVersion();

        FacebookHelper.FBInit();

        // Concat subscribes to phase two only after phase one completes. Any OnError ends the
        // sequence and is delivered to the shared game observer.
        Observable
            .Concat(
                GetFrontendFlowPhase1(),
                GetFrontendFlowPhase2()
            )
            .Subscribe(GameObserver.GetGameObserver());
    }

    /// <summary>
    /// The list is built eagerly, but each FromCoroutine body runs only when Concat reaches it.
    /// </summary>
    UniRx.IObservable<SystemResult> GetFrontendFlowPhase1()
    {
        // Order matters. Entry meta supplies the hub URLs used by InitializeCylarixHub. The hub
        // must be initialized before login, and login comes before the country list and the
        // version check.
        return Observable
            .Concat(
                GetObservable_DownloadEntryMeta(),
                GetObservable_InitializeCylarixHub(),
                GetObservable_ShowGameTitle(),
                GetObservable_LoginCylarixHub(),
                GetObservable_GetCountryList(),
                GetObservable_CheckClientVersion()
            );
    }

    /// <summary>
    /// Phase two runs only after phase one has completed without error. Keep the order: the entry
    /// server connect precedes saving the shard and recording startUserID, and the account checks
    /// must come before the switch check that compares against that recorded ID.
    /// </summary>
    public UniRx.IObservable<SystemResult> GetFrontendFlowPhase2()
    {
        return Observable
            .Concat(
                GetObservable_CheckLoginPopup(),
                GameObservable.GetObservable_ConnectEntryServer(0),
                GetObservable_SaveToHubIfNewShardID(),
                GetObservable_SaveStartUserID(),
                GetObservable_CheckNativePlatformAccount(),
                GetObservable_CheckFacebookExternalAccount(),
                GetObservable_ConnectEntryServerIfAccountSwitched(),
                GetObservable_WaitForPauseFlag(),
                GetObservable_SetLanguage(),
                GetObservable_LoginGame()
            );
    }

    /// <summary>
    /// Called by login packet by other scene.
    /// </summary>
    /// <param name="authCtx"></param>
    public void ContinueToLoadAssets(AuthCtxStart authCtx)
    {
        // The LoginGame step only begins the auth session. Asset loading, data preload and the
        // town visit start here, in that order, with the auth context from the finished login.
        Observable
            .Concat(
                GetObservable_LoadAndDownloadAssets(),
                GameObservable.GetObservable_PreloadGameData(),
                GameObservable.GetObservable_VisitTownOnStart(authCtx))
            .Subscribe(GameObserver.GetGameObserver());
    }

    /// <summary>
    /// The background's active state is changed only when it differs, so SetActive is not called on
    /// every frame.
    /// </summary>
    void Update()
    {
        GameManager.Update();

        if (downloadScreen != null)
        {
            var isOpaque = downloadScreen.IsOpaqueBackground();
            if (background.activeSelf != !isOpaque)
            {
                background.SetActive(!isOpaque);
            }
        }
    }

    void OnApplicationFocus(bool focus)
    {
        GameManager.OnApplicationFocus(focus);
    }

    void OnApplicationPause(bool pause)
    {
        GameManager.OnApplicationPause(pause);
    }

    void OnApplicationQuit()
    {
        GameManager.OnApplicationQuit();
    }

    /// <summary>
    /// Stores the submitted tester code for LoginCylarixHub. It is not checked here; the submit
    /// button is gated by OnChangeTesterCode.
    /// </summary>
    public void OnSubmitTesterCode()
    {
        submitedCode = inputTesterCode.GetComponentInChildren<UIInput>().value;
    }

    public void OnChangeTesterCode()
    {
        // The button is enabled only when the typed code is exactly 8 characters; any other
        // length, including empty, disables it.
        inputTesterCode.GetComponentInChildren<TButtonEnabler>().enableButton = (UIInput.current.value.Length == 8);
    }

    public void OnClickActivationCode()
    {
        Application.OpenURL("http://tt.example/?t=ttale");

    }

    public void OnClickCSInquire()
    {
        HelpshiftAdapter.OpenConversation();
    }
    #endregion


    #region main flow observable
    UniRx.IObservable<SystemResult> GetObservable_DownloadEntryMeta()
    {
        return Observable.FromCoroutine<SystemResult>((observer, cancellationToken) =>
            DownloadEntryMeta(observer, cancellationToken));
    }

    /// <summary>
    /// Reuses the cached metadata when it was fetched less than 30 minutes ago; otherwise it
    /// fetches again. A revision-specific entry such as "R123" is preferred over the "Default"
    /// entry. Failure calls OnError with EntryMeta_Failed, and success emits once and completes.
    /// </summary>
    IEnumerator DownloadEntryMeta(UniRx.IObserver<SystemResult> observer, CancellationToken cancellationToken)
    {
        if (GameManager.EntryMeta == null || DateTime.Now - GameManager.EntryMetaUpdatedAt > TimeSpan.FromMinutes(30))
        {
            ManagerBase<EventLogManager>.Instance.FirstTimeExperience("entry_meta_start");
            UnityWebRequest www = UnityWebRequest.Get(GameConfig.GetEntryMetaUrl());
            yield return www.SendWebRequest();

            // A network error or any status other than 200 is treated as failure.
            if (!www.isNetworkError && www.responseCode == 200)
            {
                Dictionary<string, object> entryMetas = Json.Deserialize(www.downloadHandler.text) as Dictionary<string, object>;
                string key_default = "Default";
                string key_revision = "R" + GameConfig.Version.Revision;

                // Clearing first means that a response with neither key, or with JSON that cannot
                // be parsed, leaves no stale metadata behind. The null check below then reports
                // the failure.
                GameManager.EntryMeta = null;

                if (entryMetas != null && entryMetas.ContainsKey(key_revision))
                {
                    GameManager.EntryMeta = EntryMetaInfo.FromJson(entryMetas[key_revision] as Dictionary<string, object>);
                    GameManager.EntryMetaUpdatedAt = DateTime.Now;
                }
                else if (entryMetas != null && entryMetas.ContainsKey(key_default))
                {
                    GameManager.EntryMeta = EntryMetaInfo.FromJson(entryMetas[key_default] as Dictionary<string, object>);
                    GameManager.EntryMetaUpdatedAt = DateTime.Now;
                }

                if (GameManager.EntryMeta != null)
                {
                    // The asset URL from the chosen entry becomes the sole bundle source. Later
                    // bundle downloads depend on this being set.
                    ResourceHelper.SetAssetBundleUrls(new List<string> { GameManager.EntryMeta.AssetUrl });

                    LCon.Log(" | AssetUrl: " + GameManager.EntryMeta.AssetUrl);
                }
                else
                {
                    ManagerBase<EventLogManager>.Instance.FirstTimeExperience("entry_meta_failed");
                    observer.OnError(new SystemResultException(new SystemResult(SystemResultCode.EntryMeta_Failed)));
                    yield break;
                }
            }
            else
            {
                ManagerBase<EventLogManager>.Instance.FirstTimeExperience("entry_meta_failed");
                observer.OnError(new SystemResultException(new SystemResult(SystemResultCode.EntryMeta_Failed)));
                yield break;
            }
            // Event markers for start, failure and end are logged only when a fetch is attempted;
            // the cached path skips them.
            ManagerBase<EventLogManager>.Instance.FirstTimeExperience("entry_meta_end");
        }
        observer.OnNext(SystemResult.Success);
        observer.OnCompleted();
    }

    /// <summary>
    /// Without the hub there is no server-assigned ID. A user ID of 0 is replaced with the hash of
    /// the device identifier. The step then detects the locale before the title is chosen, and
    /// starts the splash progress. It finishes synchronously.
    /// </summary>
    UniRx.IObservable<SystemResult> GetObservable_ShowGameTitle()
        => Observable.Create<SystemResult>((observer) =>
        {
            if (!GameConfig.Build.UseCylarixHub)
            {
                if (GameManager.Account.UserID == 0)
                {
                    GameManager.Account.UserID = SystemInfo.deviceUniqueIdentifier.GetHashCode();
                }
            }

            Locale.Detect();

            StartStartUpProgress();
            LoadGameTitle();

            observer.OnNext(SystemResult.Success);
            observer.OnCompleted();
            return Disposable.Empty;
        });

    UniRx.IObservable<SystemResult> GetObservable_InitializeCylarixHub()
    {
        return Observable.FromCoroutine<SystemResult>((observer, cancellationToken) =>
            InitializeCylarixHub(observer, cancellationToken));
    }

    /// <summary>
    /// Needs GameManager.EntryMeta from the previous step for the hub URLs. It is skipped when the
    /// hub is already initialized, as on a later visit to this scene, or when the build does not
    /// use the hub. It waits for the hub's result and fails the chain on any non-success code.
    /// </summary>
    IEnumerator InitializeCylarixHub(UniRx.IObserver<SystemResult> observer, CancellationToken cancellationToken)
    {
        if (GameConfig.Build.UseCylarixHub && !CylarixHubMain.Instance.IsInitialized())
        {
            CylarixHubMain.Instance.Initialize(GameManager.EntryMeta.CylarixHubUrl, GameManager.EntryMeta.CylarixHubStatUrl);
            yield return StartCoroutine(CylarixHubMain.Instance.WaitForResult());
            if (CylarixHubMain.Instance.GetResult().resultCode != CylarixResultCode.SUCCESS)
            {
                observer.OnError(new SystemResultException(CylarixHubMain.Instance.GetResult()));
                yield break;
            }
        }
        observer.OnNext(SystemResult.Success);
        observer.OnCompleted();
    }

    UniRx.IObservable<SystemResult> GetObservable_LoginCylarixHub()
    {
        return Observable.FromCoroutine<SystemResult>((observer, cancellationToken) =>
            LoginCylarixHub(observer, cancellationToken));
    }

    /// <summary>
    /// Logs in to the hub, either as an external ID from the developer setting or as a normal
    /// login. After the wait it detects the locale again, then saves the tester code, hides the
    /// tester input and shows the user ID label. Without the hub it only shows the label.
    /// </summary>
    IEnumerator LoginCylarixHub(UniRx.IObserver<SystemResult> observer, CancellationToken cancellationToken)
    {
        if (GameConfig.Build.UseCylarixHub)
        {
            string testerCode = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.TesterCode, string.Empty);
            testerCode = string.Empty; // Block using the saved testcode.

            ManagerBase<EventLogManager>.Instance.FirstTimeExperience("hub_login_start");

            if (ManagerBase<DataManager>.Instance.GetLocal().Contains(PlayerLocalData.Key.Dev_ExternalID))
            {
                string tmp = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Dev_ExternalID, string.Empty);
                // The stored base-32 developer ID is turned into a long and integer-divided by
                // 10000, dropping its last four decimal digits: a value of 1234567890 becomes
                // "123456".
                CylarixHubMain.Instance.LoginExternal((DataHelper.ChangeBase32ToLong(tmp) / 10000).ToString());
            }
            else
            {
                CylarixHubMain.Instance.Login();
            }
            yield return StartCoroutine(CylarixHubMain.Instance.WaitForResult());
            Locale.Detect();

            // On failure the tester code, if non-empty, is moved to the history key and removed,
            // so it is not kept for the next launch.
            if (CylarixHubMain.Instance.GetResult().resultCode != CylarixResultCode.SUCCESS)
            {
                if (!string.IsNullOrEmpty(testerCode))
                {
                    ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.TesterCodeHistory, testerCode);
                    ManagerBase<DataManager>.Instance.GetLocal().DeleteData(PlayerLocalData.Key.TesterCode);
                }
                ManagerBase<EventLogManager>.Instance.FirstTimeExperience("hub_login_failed");
                observer.OnError(new SystemResultException(CylarixHubMain.Instance.GetResult()));
                yield break;
            }

            inputTesterCode.gameObject.SetActive(false);

            // Save test code.
            if (!string.IsNullOrEmpty(submitedCode))
            {
                ManagerBase<DataManager>.Instance.DeleteSavedUserData();
            }
            // The tester code is written and local data is saved only after a successful login.
            ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.TesterCode, testerCode);
            ManagerBase<DataManager>.Instance.GetLocal().Save();
            ManagerBase<EventLogManager>.Instance.FirstTimeExperience("hub_login_end");
        }
        // Runs in both hub and non-hub builds, so the ID shown in base 32 is the hub's or the one
        // ShowGameTitle derived from the device.
        userID.gameObject.SetActive(true);
        userID.GetComponent<UILabel>().text = DataHelper.ChangeLongToBase32(GameManager.Account.UserID);
        observer.OnNext(SystemResult.Success);
        observer.OnCompleted();
    }

    UniRx.IObservable<SystemResult> GetObservable_GetCountryList()
    {
        return Observable.FromCoroutine<SystemResult>((observer, cancellationToken) =>
            GetCountryList(observer, cancellationToken));
    }

    /// <summary>
    /// A failed country list lookup is fatal only for an account with no shard yet (ShardID 0). An
    /// account that already has a shard continues.
    /// </summary>
    IEnumerator GetCountryList(UniRx.IObserver<SystemResult> observer, CancellationToken cancellationToken)
    {
        if (GameConfig.Build.UseCylarixHub)
        {
            CylarixHubMain.Instance.GetCountryList();
            yield return StartCoroutine(CylarixHubMain.Instance.WaitForResult());
            if (CylarixHubMain.Instance.GetResult().resultCode != CylarixResultCode.SUCCESS)
            {
                if (GameManager.Account.ShardID == 0)
                {
                    observer.OnError(new SystemResultException(CylarixHubMain.Instance.GetResult()));
                    yield break;
                }
            }
        }
        observer.OnNext(SystemResult.Success);
        observer.OnCompleted();
    }

    UniRx.IObservable<SystemResult> GetObservable_CheckClientVersion()
    {
        return Observable.FromCoroutine<SystemResult>((observer, cancellationToken) =>
            CheckClientVersion(observer, cancellationToken));
    }

    /// <summary>
    /// Runs after login. A hub result other than success stops the flow before any game server is
    /// contacted.
    /// </summary>
    IEnumerator CheckClientVersion(UniRx.IObserver<SystemResult> observer, CancellationToken cancellationToken)
    {
        if (GameConfig.Build.UseCylarixHub)
        {
            CylarixHubMain.Instance.CheckClientVersion();
            yield return StartCoroutine(CylarixHubMain.Instance.WaitForResult());
            if (CylarixHubMain.Instance.GetResult().resultCode != CylarixResultCode.SUCCESS)
            {
                observer.OnError(new SystemResultException(CylarixHubMain.Instance.GetResult()));
                yield break;
            }
        }
        observer.OnNext(SystemResult.Success);
        observer.OnCompleted();
    }

    UniRx.IObservable<SystemResult> GetObservable_SaveToHubIfNewShardID()
    {
        return Observable.FromCoroutine<SystemResult>((observer, cancellationToken) =>
            SaveToHubIfNewShardID(observer, cancellationToken));
    }

    /// <summary>
    /// Runs after the entry server connect. NewShardID is cleared only after the hub accepts the
    /// update, so a failed attempt is retried on the next pass through this flow.
    /// </summary>
    IEnumerator SaveToHubIfNewShardID(UniRx.IObserver<SystemResult> observer, CancellationToken cancellationToken)
    {
        if (GameConfig.Build.UseCylarixHub && GameManager.Account.NewShardID)
        {
            CylarixHubMain.Instance.SetShardId(GameManager.Account.UserID);
            yield return StartCoroutine(CylarixHubMain.Instance.WaitForResult());
            if (CylarixHubMain.Instance.GetResult().resultCode != CylarixResultCode.SUCCESS)
            {
                observer.OnError(new SystemResultException(CylarixHubMain.Instance.GetResult()));
                yield break;
            }
            GameManager.Account.NewShardID = false;
        }
        observer.OnNext(SystemResult.Success);
        observer.OnCompleted();
    }

    /// <summary>
    /// Records the user ID as it stands after the entry server connect, for comparison once the
    /// linked-account checks have run.
    /// </summary>
    UniRx.IObservable<SystemResult> GetObservable_SaveStartUserID()
    {
        return Observable.Create<SystemResult>((observer) =>
        {
            startUserID = GameManager.Account.UserID;

            observer.OnNext(SystemResult.Success);
            observer.OnCompleted();
            return Disposable.Empty;
        });
    }

    UniRx.IObservable<SystemResult> GetObservable_CheckNativePlatformAccount()
    {
        return Observable.FromCoroutine<SystemResult>((observer, cancellationToken) =>
            CheckNativePlatformAccount(observer, cancellationToken));
    }

    /// <summary>
    /// When the basic external account is not logged in, it logs in. Otherwise it verifies the
    /// account only if an external ID is set. Either hub call failing stops the chain; with no
    /// external ID and an existing login, nothing is sent.
    /// </summary>
    IEnumerator CheckNativePlatformAccount(UniRx.IObserver<SystemResult> observer, CancellationToken cancellationToken)
    {
        if (GameConfig.Build.UseCylarixHub)
        {
            if (!CylarixHubMain.IsLoginBasicExternalAccount())
            {
                CylarixHubMain.Instance.LoginBasicExternalAccount();
                yield return StartCoroutine(CylarixHubMain.Instance.WaitForResult());
                if (CylarixHubMain.Instance.GetResult().resultCode != CylarixResultCode.SUCCESS)
                {
                    observer.OnError(new SystemResultException(CylarixHubMain.Instance.GetResult()));
                    yield break;
                }
            }
            else if (!string.IsNullOrEmpty(GameManager.Account.ExternalID))
            {
                CylarixHubMain.Instance.CheckExternalBaseAccount();
                yield return StartCoroutine(CylarixHubMain.Instance.WaitForResult());
                if (CylarixHubMain.Instance.GetResult().resultCode != CylarixResultCode.SUCCESS)
                {
                    observer.OnError(new SystemResultException(CylarixHubMain.Instance.GetResult()));
                    yield break;
                }
            }
        }
        observer.OnNext(SystemResult.Success);
        observer.OnCompleted();
    }

    UniRx.IObservable<SystemResult> GetObservable_CheckFacebookExternalAccount()
    {
        return Observable.FromCoroutine<SystemResult>((observer, cancellationToken) =>
            CheckFacebookExternalAccount(observer, cancellationToken));
    }

    /// <summary>
    /// Polls once per frame until the Facebook SDK started in Start reports ready, with no timeout.
    /// The hub check is sent only for a logged-in Facebook user; otherwise the step succeeds right
    /// away.
    /// </summary>
    IEnumerator CheckFacebookExternalAccount(UniRx.IObserver<SystemResult> observer, CancellationToken cancellationToken)
    {
        if (GameConfig.Build.UseCylarixHub)
        {
            while (!FacebookHelper.IsInit())
            {
                yield return null;
            }

            if (FacebookHelper.IsInit() && FacebookHelper.IsLoggedIn())
            {
                CylarixHubMain.Instance.CheckExternalFacebookAccount(FacebookHelper.GetUserId().ToString());
                yield return StartCoroutine(CylarixHubMain.Instance.WaitForResult());
                if (CylarixHubMain.Instance.GetResult().resultCode != CylarixResultCode.SUCCESS)
                {
                    observer.OnError(new SystemResultException(CylarixHubMain.Instance.GetResult()));
                    yield break;
                }
            }
        }
        observer.OnNext(SystemResult.Success);
        observer.OnCompleted();
    }

    UniRx.IObservable<SystemResult> GetObservable_CheckLoginPopup()
    {
        return Observable.FromCoroutine<SystemResult>((observer, cancellationToken) =>
            CheckLoginPopup(observer, cancellationToken));
    }

    /// <summary>
    /// Asks the hub whether a login popup applies, before the entry server connect. A non-success
    /// result ends the startup chain.
    /// </summary>
    IEnumerator CheckLoginPopup(UniRx.IObserver<SystemResult> observer, CancellationToken cancellationToken)
    {
        if (GameConfig.Build.UseCylarixHub)
        {
            CylarixHubMain.Instance.CheckLoginPopup();
            yield return StartCoroutine(CylarixHubMain.Instance.WaitForResult());
            if (CylarixHubMain.Instance.GetResult().resultCode != CylarixResultCode.SUCCESS)
            {
                observer.OnError(new SystemResultException(CylarixHubMain.Instance.GetResult()));
                yield break;
            }
        }
        observer.OnNext(SystemResult.Success);
        observer.OnCompleted();
    }

    UniRx.IObservable<SystemResult> GetObservable_ConnectEntryServerIfAccountSwitched()
    {
        // The comparison is deferred until Concat reaches this step, so it sees the user ID as it
        // is after the account checks.
        return Observable.Defer<SystemResult>(() =>
        {
            // A different ID means one of the account checks switched users, so the entry server
            // connection made earlier is redone for the new account. An unchanged ID completes
            // with no item.
            if (GameManager.Account.UserID != startUserID)
            {
                return Observable.FromCoroutine<SystemResult>((observer, cancellationToken) =>
                    GameObservable.ConnectEntryServer(observer, cancellationToken, 0));
            }
            return Observable.Empty<SystemResult>();
        });
    }

    UniRx.IObservable<SystemResult> GetObservable_WaitForPauseFlag()
    {
        return Observable.FromCoroutine<SystemResult>((observer, cancellationToken) =>
            WaitForPauseFlag(observer, cancellationToken));
    }

    /// <summary>
    /// Checks the flag once per frame. When cancellation is requested it exits without emitting or
    /// completing, so the chain does not move on.
    /// </summary>
    IEnumerator WaitForPauseFlag(UniRx.IObserver<SystemResult> observer, CancellationToken cancellationToken)
    {
        while (pause && !cancellationToken.IsCancellationRequested)
        {
            yield return null;
        }
        if (cancellationToken.IsCancellationRequested)
        {
            yield break;
        }
        observer.OnNext(SystemResult.Success);
        observer.OnCompleted();
    }


    /// <summary>
    /// Passes the locale detected earlier to the hub plugin before the game login.
    /// </summary>
    UniRx.IObservable<SystemResult> GetObservable_SetLanguage()
    {
        return Observable.Create<SystemResult>((observer) =>
        {
            CylarixHubPlugin.SetLanguage(Locale.Current.GetCylarixHubLanguage());

            observer.OnNext(SystemResult.Success);
            observer.OnCompleted();
            return Disposable.Empty;
        });
    }

    /// <summary>
    /// Completes as soon as the auth session has been requested; the login result arrives later,
    /// and ContinueToLoadAssets carries the flow on from there.
    /// </summary>
    UniRx.IObservable<SystemResult> GetObservable_LoginGame()
        => Observable.Create<SystemResult>((observer) =>
        {
            LoginGame();
            observer.OnNext(SystemResult.Success);
            observer.OnCompleted();
            return Disposable.Empty;
        });

    /// <summary>
    /// Resets the game mode and clears queued jobs, then starts a server auth session. The very
    /// first login of this account object uses GameStart and every later one uses ConnectionLoss.
    /// The count is bumped before the session begins, so a second call in the same run already
    /// counts as a reconnect.
    /// </summary>
    void LoginGame()
    {
        GameManager.ResetGameMode(false);
        HelpshiftAdapter.RequestUnreadMessagesCount(true);
        JobHelper.Clear();

        QuavaRix.ConnectionMode connectionMode = QuavaRix.ConnectionMode.Unknown;
        if (GameManager.Account.LoginCount == 0)
        {
            connectionMode = QuavaRix.ConnectionMode.GameStart;
        }
        else
        {
            connectionMode = QuavaRix.ConnectionMode.ConnectionLoss;
        }

        ManagerBase<EventLogManager>.Instance.FirstTimeExperience("ds_connect_start");
        GameManager.Account.LoginCount++;
        ManagerBase<NetworkManager>.Instance.BeginDSAuthSession(new AuthCtxStart(connectionMode));
    }

    UniRx.IObservable<SystemResult> GetObservable_LoadAndDownloadAssets()
    {
        return Observable.FromCoroutine<SystemResult>((observer, cancellationToken) =>
            LoadAndDownloadAssets(observer, cancellationToken));
    }

    /// <summary>
    /// Picks the bundle source, loads or downloads the bundle metadata and bundles, and resets
    /// blueprint storage after new bundles arrive. Without asset bundles it succeeds at once. A
    /// loader failure state turns into OnError with the loader's result.
    /// </summary>
    IEnumerator LoadAndDownloadAssets(UniRx.IObserver<SystemResult> observer, CancellationToken cancellationToken)
    {
        StartLoadingProgress();

        if (GameConfig.Build.UseAssetBundle)
        {
            //set bundle option based on obb extension file
            if (GameConfig.Build.UseObb && GameConfig.Build.AssetBundleSrc == GameConfig.Build.AssetBundleSource.Mixed_Full)
            {
                // Storage access is needed to read the expansion file. The coroutine waits, with
                // no timeout, until permission is granted.
                if (!TNativeCalls.CheckStoragePermission())
                {
                    TNativeCalls.RequestStoragePermission();
                    yield return new WaitUntil(TNativeCalls.CheckStoragePermission);
                }

                LCon.Log("===== Check obb file =====");
                string obbFile = GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath());
                bool isExist = File.Exists(obbFile);
                // An existing expansion file also has to match the size stored in the ObbSize
                // resource. If that text is missing or not a number, the file counts as valid just
                // because it exists.
                if (isExist) 
                {
                    UnityTextResource tr = new UnityTextResource();
                    string data = tr.OpenText("ObbSize");
                    if (data != null)
                    {
                        long obbSize = 0;
                        if (long.TryParse(data, out obbSize))
                        {
                            isExist = new FileInfo(obbFile).Length == obbSize;
                        }
                    }
                }

                // With no usable expansion file, the player and editor sources both switch to web
                // download.
                if (!isExist)
                {
                    LCon.Log("obbFile not exist : " + obbFile);
                    GameConfig.Build.AssetBundleSrcInPlayer = GameConfig.Build.AssetBundleSource.WWW;
                    GameConfig.Build.AssetBundleSrcInEditor = GameConfig.Build.AssetBundleSource.WWW;
                }
            }

            // Mixed Mode
            bool isMixed = GameConfig.Build.AssetBundleSrc == GameConfig.Build.AssetBundleSource.Mixed || GameConfig.Build.AssetBundleSrc == GameConfig.Build.AssetBundleSource.Mixed_Full;
            // In mixed modes, accounts at level 5 or below use the bundles shipped with the app,
            // and higher levels download over the air. Level 5 gives built-in, level 6 gives OTA.
            bool mixedUsingBuiltIn = isMixed && GameManager.Account.Level <= 5;
            bool mixedUsingOta = isMixed && GameManager.Account.Level > 5;

            // Full is kept unless the built-in path applies. Then Mixed maps to BuiltIn and
            // Mixed_Full to BuiltIn_Full; only BuiltIn makes the metadata loaders' flag true.
            AssetBundleBuildType assetBuildType = AssetBundleBuildType.Full;
            if (mixedUsingBuiltIn)
            {
                switch (GameConfig.Build.AssetBundleSrc)
                {
                    case GameConfig.Build.AssetBundleSource.Mixed:
                        assetBuildType = AssetBundleBuildType.BuiltIn;
                        break;
                    case GameConfig.Build.AssetBundleSource.Mixed_Full:
                        assetBuildType = AssetBundleBuildType.BuiltIn_Full;
                        break;
                }
            }

            AssetBundleLoader loader = ResourceHelper.GetAssetBundleLoader();
            if (GameConfig.Build.UseAssetBundleFromStreamingAssets || mixedUsingBuiltIn)
            {
                yield return StartCoroutine(loader.LoadMetaFileFromStreammingAssets(GameConfig.GetAssetBundleMetaFilename(), assetBuildType == AssetBundleBuildType.BuiltIn));

                if (loader.GetState() == AssetBundleLoader.LoaderStates.Meta_Failed)
                {
                    observer.OnError(new SystemResultException(loader.GetResult()));
                    yield break;
                }

                // Bundles missing from the local metadata are downloaded with the progress bar
                // shown. Blueprint storage is reset afterwards so it reloads from the new bundles.
                if (!loader.IsAssetBundleLoaded())
                {
                    loader.SwitchToDownloadMode();
                    progressView.gameObject.SetActive(true);
                    yield return StartCoroutine(loader.DownloadAssetBundles(assetBuildType, this.UpdateProgress));
                    BlueprintStorage.Instance.Reset();
                }
                progressView.gameObject.SetActive(false);
                if (loader.GetState() == AssetBundleLoader.LoaderStates.AssetBundle_Failed)
                {
                    observer.OnError(new SystemResultException(loader.GetResult()));
                    yield break;
                }
            }
            else if (GameConfig.Build.UseAssetBundleFromWWW || mixedUsingOta)
            {
                if (mixedUsingOta)
                {
                    yield return StartCoroutine(loader.DownloadMetaFileForMixedOtaMode(GameConfig.GetAssetBundleMetaFilename(), assetBuildType == AssetBundleBuildType.BuiltIn));
                }
                else
                {
                    yield return StartCoroutine(loader.DownloadMetaFile(GameConfig.GetAssetBundleMetaFilename()));
                }

                if (loader.GetState() == AssetBundleLoader.LoaderStates.Meta_Failed)
                {
                    observer.OnError(new SystemResultException(loader.GetResult()));
                    yield break;
                }
                else if (loader.HasToDownloadNewAssetBundle())
                {
                    long downloadSize = loader.GetTotalDownloadableSize();

                    var widget = ManagerBase<WidgetManager>.Instance.ShowWidget("Question Widget") as QuestionWidget;
                    // The size in megabytes is truncated to one decimal by integer division before
                    // the float step. For example, 110,000,000 bytes becomes 1,100,000,000 / 1024
                    // = 1,074,218, then / 1024 = 1049, then / 10.0 = 104.9, shown as "104.9MB".
                    widget.questionText = StringUtil.GetAppUIString(
                        "ABProgress_Confirm",
                        string.Format("{0}MB", (downloadSize * 10 / 1024 / 1024 / 10.0f)));

                    // Polls the widget once per frame until the player answers.
                    while (widget.result == QuestionResult.None)
                    {
                        yield return null;
                    }
                    if (widget.result != QuestionResult.Yes)
                    {
                        GameManager.Quit();
                        yield break;
                    }

                    SceneHelper.LoadDownloadScene();
                    yield break;
                }
                // Reached when no new download is required. Any bundles still not loaded are
                // fetched here as the Full build type, whatever assetBuildType was chosen above.
                if (!loader.IsAssetBundleLoaded())
                {
                    loader.SwitchToDownloadMode();
                    progressView.gameObject.SetActive(true);
                    yield return StartCoroutine(loader.DownloadAssetBundles(AssetBundleBuildType.Full, this.UpdateProgress));
                    BlueprintStorage.Instance.Reset();
                }
                progressView.gameObject.SetActive(false);
                if (loader.GetState() == AssetBundleLoader.LoaderStates.AssetBundle_Failed)
                {
                    observer.OnError(new SystemResultException(loader.GetResult()));
                    yield break;
                }
            }
        }
        observer.OnNext(SystemResult.Success);
        observer.OnCompleted();
    }
    #endregion
}
