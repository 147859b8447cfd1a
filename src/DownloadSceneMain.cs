/*
 * Shows the asset-bundle download screen and, once the full download ends, preloads game data,
 * connects to the entry server and begins an auth session. Awake switches the bundle loader to
 * download mode and starts either a mini-game or a shuffled sequence of scripted scenes. Start
 * runs the download coroutine and forwards progress to the screen. It then either finishes the
 * mini-game or calls FinishDownload, which chains the server observables in order. A static
 * observable, used during play, decides from the build settings and account level whether to move
 * the player into this scene.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class DownloadSceneMain : MonoBehaviour
{
    public DownloadScreen downloadScreen;
    /// <summary>
    /// Initialized false and never assigned in this class, so Awake takes the scripted-scene
    /// branch. The download screen's own isMinigameMode is a separate flag, read in Start and
    /// FinishDownload.
    /// </summary>
    bool isMinigameMode = false;
    void Awake()
    {
        GameManager.Awake(this);

        ResourceHelper.GetAssetBundleLoader().SwitchToDownloadMode();

        if(isMinigameMode)
        {
            ManagerBase<SoundManager>.Instance.PlayBgmAndAmbienceSound();

            downloadScreen.SetMiniGameDelegate(new EventDelegate(this, "FinishDownload"));
            downloadScreen.MiniGameSet();
        }
        else
        {
            var sp = downloadScreen.GetComponent<DownloadScreenplay>();
            // Each inner list is one group of scene coroutines. Shuffle reorders only the outer
            // list, so Scene1 still plays right before Scene2 and Scene3 right before Scene4,
            // while the groups play in random order.
            var sceneRndPack = new List<List<Core.Func<IEnumerator>>> {
                new List<Core.Func<IEnumerator>>{ () => sp.Scene1(), () => sp.Scene2() },
                new List<Core.Func<IEnumerator>>{ () => sp.Scene3(), () => sp.Scene4() },
                new List<Core.Func<IEnumerator>>{ () => sp.Scene5() },
                new List<Core.Func<IEnumerator>>{ () => sp.Scene6() },
                new List<Core.Func<IEnumerator>>{ () => sp.Scene7() },
            };
            sceneRndPack.Shuffle();
            downloadScreen.Play(sceneRndPack);
        }
    }

    private IEnumerator Start()
    {
        GameManager.Start();

        ManagerBase<EventLogManager>.Instance.FirstTimeExperience("data_dl_start");
        ManagerBase<WorldEventManager>.Instance.SendEvent(E_WORLD_EVENT.SCENE_CHANGED, new SceneChangedEventArgs(SceneType.Download));
        
        // Waits for the full bundle download to finish. The progress callback checks
        // downloadScreen for null because the screen may already be destroyed when a report
        // arrives.
        yield return StartCoroutine(ResourceHelper.GetAssetBundleLoader().DownloadAssetBundles(AssetBundleBuildType.Full, (bundleName, progress) =>
        {
            if (downloadScreen != null)
                downloadScreen.DisplayProgress(bundleName, progress);
        }));

        // In mini-game mode, FinishDownload is reached through the delegate the screen holds
        // rather than being called directly here.
        if(downloadScreen != null && downloadScreen.isMinigameMode)
        {
            downloadScreen.FinishMiniGame();
        }
        else
        {
            FinishDownload();
        }
    }

    // bad name.
    public void FinishDownload()
    {
        // The mini-game click finish runs before the end-of-download log and the server chain.
        if(downloadScreen != null && downloadScreen.isMinigameMode)
        {
            downloadScreen.FinishMiniGameClick();
        }

        ManagerBase<EventLogManager>.Instance.FirstTimeExperience("data_dl_end");
        
        // connect server.
        BlueprintStorage.Instance.Reset();
        // Concat subscribes to each observable only after the previous one completes, so the game
        // data is preloaded before the entry-server connection, and the auth session starts last.
        Observable.Concat(
            GameObservable.GetObservable_PreloadGameData(),
            GameObservable.GetObservable_ConnectEntryServer(0),
            GetObservable_ContinueAfterDownload()
            ).Subscribe(GameObserver.GetGameObserver());
    }

    IObservable<SystemResult> GetObservable_ContinueAfterDownload()
    {
        // Success is emitted right after the auth session is started, without waiting for any
        // result from it.
        return Observable.Create<SystemResult>(observer =>
        {
            ManagerBase<NetworkManager>.Instance.BeginDSAuthSession(new AuthCtxContinueAfterDownload(QuavaRix.ConnectionMode.GameStart));
            observer.OnNext(SystemResult.Success);
            observer.OnCompleted();
            return Disposable.Empty;
        });
    }

    public static IObservable<SystemResult> GetObservable_StartDownloadAssetsInGame()
    {
        return Observable.FromCoroutine<SystemResult>(StartDownloadAssetsInGame);
    }

    /// <summary>
    /// The coroutine does nothing when asset bundles are not used, or when the account level is 5
    /// or lower, and it reports Success. A failed meta download ends it through OnError, without
    /// reaching the Success at the end.
    /// </summary>
    static IEnumerator StartDownloadAssetsInGame(IObserver<SystemResult> observer, CancellationToken cancellationToken)
    {
        if (GameConfig.Build.UseAssetBundle)
        {
            if (GameConfig.Build.AssetBundleSrc == GameConfig.Build.AssetBundleSource.Mixed && GameManager.Account.Level > 5)
            {
                var loader = ResourceHelper.GetAssetBundleLoader();
                // The Mixed source passes true to the meta download, while Mixed_Full below passes
                // false.
                yield return GameManager.GameMain.StartCoroutine(loader.DownloadMetaFileForMixedOtaMode(GameConfig.GetAssetBundleMetaFilename(), true));

                if(loader.GetState() == AssetBundleLoader.LoaderStates.Meta_Failed)
                {
                    observer.OnError(new SystemResultException(loader.GetResult()));
                    yield break;
                }

                long downloadSize = loader.GetTotalDownloadableSize();
                if (downloadSize > 0)
                {
                    QuestionWidget widget = WidgetManager.Instance.ShowWidget("Question Widget") as QuestionWidget;
                    widget.oneButtonMode = true;
                    // Integer division truncates the size to tenths of a megabyte. For example,
                    // 1,600,000 bytes becomes 16,000,000 after multiplying by 10, then 15,625 and
                    // then 15 after the two divisions, which gives 1.5MB.
                    widget.questionText = StringUtil.GetAppUIString("ABProgress_Confirm", string.Format("{0}MB", (downloadSize *10 /1024/1024 /10.0f)));

                    // Polls once per frame until the player answers the one-button question.
                    while (widget.result == QuestionResult.None)
                    {
                        yield return null;
                    }
                }

                // In Mixed mode the download scene is loaded even when nothing remains to
                // download.
                SceneHelper.LoadDownloadScene();
            }
            else if (GameConfig.Build.AssetBundleSrc == GameConfig.Build.AssetBundleSource.Mixed_Full && GameManager.Account.Level > 5)
            {
                var loader = ResourceHelper.GetAssetBundleLoader();
                yield return GameManager.GameMain.StartCoroutine(loader.DownloadMetaFileForMixedOtaMode(GameConfig.GetAssetBundleMetaFilename(), false));

                if (loader.GetState() == AssetBundleLoader.LoaderStates.Meta_Failed)
                {
                    observer.OnError(new SystemResultException(loader.GetResult()));
                    yield break;
                }

                long downloadSize = loader.GetTotalDownloadableSize();
                if (downloadSize > 0)
                {
                    QuestionWidget widget = WidgetManager.Instance.ShowWidget("Question Widget") as QuestionWidget;
                    widget.oneButtonMode = true;
                    widget.questionText = StringUtil.GetAppUIString("ABProgress_Confirm", string.Format("{0}MB", (downloadSize * 10 / 1024 / 1024 / 10.0f)));

                    while (widget.result == QuestionResult.None)
                    {
                        yield return null;
                    }

                    // In Mixed_Full mode the download scene is loaded only when there is something
                    // to download.
                    SceneHelper.LoadDownloadScene();
                }
            }
        }

        // Also reached after LoadDownloadScene has been called, so subscribers still get a
        // completed Success.
        observer.OnNext(SystemResult.Success);
        observer.OnCompleted();
    }

    // Update is called once per frame
    void Update()
    {
        GameManager.Update();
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
}
