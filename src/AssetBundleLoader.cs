/*
 * Manages Unity asset bundles from meta to asset lookup. It reads JSON bundle meta from the app's
 * streaming assets or OBB, from the server URLs in assetUrl, or from both, and turns each listed
 * bundle into an IAssetBundleRef keyed by GetAssetBundleIndex. The meta coroutines fill
 * MetaAssetBundleRefs. SwitchToDownloadMode then unloads the current table and moves those refs
 * into AssetBundleRefs, which is the only table DownloadAssetBundles walks. Once loaded, Load,
 * LoadAsync, LoadAll, Contains and GetBundleNumber find assets by bundle type and number, mapping
 * short names to paths inside the bundle. Callers follow progress by polling state, result and
 * IsAssetBundleLoaded, all of which the coroutines write.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Core;


/// <summary>
/// Awake keeps one instance alive across scene loads. DownloadAssetBundles runs each bundle's Load
/// through this object's StartCoroutine, so the component must stay active while loading.
/// </summary>
public class AssetBundleLoader : MonoBehaviour
{
	// セッション内でダウンロードした総量
	public long totalDownloadSize;
	// Downloading中に利用する現時点までにダウンロードした合計サイズ
	public long curDownloadSize;
	/// <summary>
	/// The server meta coroutines set Meta_Ready as soon as a response completes, before its status
	/// is checked. So Meta_Ready can be seen during an attempt that then fails and retries.
	/// </summary>
	public enum LoaderStates
	{
		None,				// なにもしていない
		Meta_Loading, 		// メタ情報ファイルのダウンロード中
        Meta_Failed,        // メタ情報ファイルの読み込みに失敗
		Meta_Ready, 		// メタ情報ファイルの取得＆読み込み完了済み
		AssetBundle_Loading,	// アセットバンドルのダウンロード中
		AssetBundle_Failed,	// アセットバンドルの読み込みに失敗
		AssetBundle_Ready,		// アセットバンドルの取得＆読み込み完了済み
	};

	/// <summary>
	/// Passed to the DownloadAssetBundles progress callback. bundleCount is the size of the whole
	/// table, not a position or a remaining count. totalDownloadedSize is the bytes of bundles
	/// finished before the current one began.
	/// </summary>
	public struct AssetProgress
	{
		public int bundleCount;
		public float progress;
		public long size;
		public long totalDownloadedSize;
	}

	/// <summary>
	/// Written by Awake and by every coroutine. The meta coroutines never throw on a failed read or
	/// request; they only set Meta_Failed here and an error in result.
	/// </summary>
	private LoaderStates state = LoaderStates.None;
	/// <summary>
	/// Set true only when DownloadAssetBundles ends with Success. Awake leaves it false when asset
	/// bundles are disabled, so IsAssetBundleLoaded stays false in that build while
	/// IsFullAssetsLoaded returns true.
	/// </summary>
	private bool bundleLoadingDone = false;
	/// <summary>
	/// Returned by GetBundleNumber when asset bundles are off or no bundle of the type holds the
	/// asset.
	/// </summary>
	public const int InvalidBundleNumber = 9999;

	/// <summary>
	/// Keys come from GetAssetBundleIndex. SwitchToDownloadMode empties this table after copying
	/// it, so HasToDownloadNewAssetBundle and GetTotalDownloadableSize see data only before that
	/// switch.
	/// </summary>
	private Dictionary<int, IAssetBundleRef> MetaAssetBundleRefs = new Dictionary<int, IAssetBundleRef>();// 内蔵モードでダウンロード処理をチェックするためのアセットバンドル情報
	/// <summary>
	/// Read by every load and lookup method. Within this class it is filled only by
	/// SwitchToDownloadMode.
	/// </summary>
	private Dictionary<int, IAssetBundleRef> AssetBundleRefs = new Dictionary<int, IAssetBundleRef>();	// 常時はこっちを利用する

	public AssetBundleLoader()
	{
	}

	/// <summary>
	/// Set from the argument of DownloadAssetBundles and read by IsFullAssetsLoaded.
	/// </summary>
	public AssetBundleBuildType CurrentAssetBuildType {
		get;
		private set;
	}

	/// <summary>
	/// Set only by ProcessMetaData, to the base URL the meta was read from; the mixed OTA path
	/// leaves it unchanged.
	/// </summary>
	public string CurrentUrl {
		get;
		private set;
	}

	/// <summary>
	/// The "Path" value of the last meta handled by ProcessMetaData; the mixed OTA path does not
	/// update it.
	/// </summary>
	public string CurrentABPath {
		get;
		private set;
	}

	/// <summary>
	/// With asset bundles disabled there is nothing to fetch, so the state goes straight to
	/// AssetBundle_Ready.
	/// </summary>
	private void Awake ()
	{
		GameObject.DontDestroyOnLoad (gameObject);

		// AssetBundle未使用の場合はここでレディ状態に持って行く
		if (!GameConfig.Build.UseAssetBundle) {
			state = LoaderStates.AssetBundle_Ready;
		}
	}

	/// <summary>
	/// Server base URLs for the OTA meta and for the AssetBundleRef entries built from it. After
	/// each failed attempt the retry loops call SelectAlternativeUrl on it.
	/// </summary>
	private AssetBundleUrl assetUrl = new AssetBundleUrl ();

	/// <summary>
	/// Outcome of the last coroutine run. The streaming-assets paths set it to null for a while,
	/// meaning no error so far.
	/// </summary>
	private SystemResult result = SystemResult.Success;

	/// <summary>
	/// The server meta coroutines build their request URL from the list given here.
	/// </summary>
	public void SetAssetBundleUrls (List<string> addrs)
	{	
		assetUrl.SetAssetBundleUrls (addrs);
	}
	

	public LoaderStates GetState ()
	{
		return state;
	}

	public SystemResult GetResult ()
	{
		return result;
	}

	public bool IsAssetBundleLoaded ()
	{
		return bundleLoadingDone;
	}
        
    /// <summary>
    /// 内蔵リソースがロード済みかどうか
    /// </summary>
    /// <returns><c>true</c>, if built in assets loaded was ised, <c>false</c> otherwise.</returns>
    public bool IsBuiltInAssetsLoaded()
    {
        // Reads the same flag as IsAssetBundleLoaded and does not check which build type was
        // loaded.
        return this.IsAssetBundleLoaded();
	}

	public bool IsFullAssetsLoaded ()
	{
		// 内蔵リソースはAsset無し
		if (!GameConfig.Build.UseAssetBundle) {
			return true;
		}

		// Needs a Full or BuiltIn_Full build type from the last DownloadAssetBundles call and a
		// successful run. Any other build type returns false even after a successful load.
		return (CurrentAssetBuildType == AssetBundleBuildType.BuiltIn_Full
		|| CurrentAssetBuildType == AssetBundleBuildType.Full)
		&& IsAssetBundleLoaded ();
	}
		
	/// <summary>
	/// アセットバンドルのダウンロードが必要かどうかを取得します。
	/// </summary>
	/// <returns><c>true</c>, if to download new asset bundle was hased, <c>false</c> otherwise.</returns>
	public bool HasToDownloadNewAssetBundle ()
	{
		// キャッシュされているかどうか
		foreach (KeyValuePair<int, IAssetBundleRef> pair in MetaAssetBundleRefs) {
			// Returns on the first bundle whose IsCaching is false. An empty table, including one
			// SwitchToDownloadMode has cleared, gives false.
			if (!pair.Value.IsCaching) {
				return true;
			}
		}
            
		// 既に配置済み
		return false;
	}
        
	/// <summary>
	/// ゲーム中ダウンロード用にビルトインでロード済みのバンドルを破棄し、分別したバンドル情報を切り替えます
	/// </summary>
	public void SwitchToDownloadMode ()
	{
		// アンロードしてからMetaで取得していたバンドル情報に切り替えます
		UnloadAllAssetBundles ();
            
		// 退避していたアセットテーブルに付け替え
		AssetBundleRefs.Clear ();
		// The same ref objects move across under unchanged keys, so any cache state they hold is
		// kept. UnloadAllAssetBundles above has already released the bundles of the table being
		// replaced.
		foreach (KeyValuePair<int, IAssetBundleRef> pair in MetaAssetBundleRefs) {
			AssetBundleRefs.Add (pair.Key, pair.Value);
		}
            
		// ビルトイン用のテーブルをクリアします
		MetaAssetBundleRefs.Clear ();
	}

	/// <summary>
	/// 全てのバンドルに対して未ダウンロードのサイズを取得する
	/// </summary>
	/// <returns>The total downloadable size.</returns>
	public long GetTotalDownloadableSize ()
	{
		// Sums Size only for bundles not yet cached. Example: refs of 5, 8 and 12 bytes with only
		// the 8 cached give 17. It reads the meta table, so it returns 0 after
		// SwitchToDownloadMode.
		long size = 0;

		foreach (KeyValuePair<int, IAssetBundleRef> pair in MetaAssetBundleRefs) {
			if (!pair.Value.IsCaching) {
				size += pair.Value.Size;
			}
		}

		return size;
	}

	/// <summary>インストールのみパックのストリーミングアセットにあるバンドルメタ取得。</summary>
	/// <param name="file">File.</param>
	/// <returns>The meta file from streammingassets.</returns>
    public IEnumerator LoadMetaFileFromStreammingAssets(string file, bool builtinMode)
	{
		LCon.Log("===== Download meta file from StreammingAssets =====");
		// A local one-entry AssetBundleUrl leaves assetUrl's server list untouched. The refs built
		// from this meta keep this url.
		AssetBundleUrl url = new AssetBundleUrl();
		// The source root is the main OBB expansion file, read through its jar path, when OBB is
		// on and builtinMode is off. Otherwise it is the app's streaming assets folder.
		url.SetAssetBundleUrls(new List<string>(new string[] { GameConfig.Build.UseObb ? (builtinMode ? Application.streamingAssetsPath : GooglePlayDownloader.GetJarPath(
			GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()))) : Application.streamingAssetsPath }));

		var saMetaPath = url.GetUrl() + file;
		var saMetaText = string.Empty;
		// null means no error yet; any non-null value set below means the meta could not be read.
		result = null;
		// staticのメタを取得
		if (saMetaPath.Contains("://") || saMetaPath.Contains("jar:file:/C:")) {
			var www = new WWW(saMetaPath);
			yield return www;
			saMetaText = www.text;
			if (!string.IsNullOrEmpty(www.error)) {
				LCon.LogWarning("{0} : {1}", www.error, saMetaPath);
				result = new SystemResultWithMessage(SystemResultCode.Meta_Exception, www.error);
			}
		}
		else {
			// A read exception becomes a Meta_Exception result instead of escaping the coroutine.
			try {
				saMetaText = System.IO.File.ReadAllText(saMetaPath);
			}
			catch (Exception e) {
				LCon.LogWarning("{0}", e.Message);
				result = new SystemResultWithMessage(SystemResultCode.Meta_Exception, e.Message);
			}
		}

		// バンドルメタファイルの取得に失敗
		if (result != null) {
			// Ends without touching MetaAssetBundleRefs, so the table from any earlier meta stays
			// in place.
			this.state = LoaderStates.Meta_Failed;
			yield break;
		}

		// 各バンドルの情報を登録
		if (!string.IsNullOrEmpty(saMetaText)) {
			// An empty text that was read without error skips registration and leaves the previous
			// table unchanged. Passing true makes ProcessMetaData build the streaming-asset ref
			// types.
			ProcessMetaData(url, saMetaText, true, builtinMode);
		}

		// On success the state is left at Meta_Loading, not Meta_Ready. Completion shows only as
		// result returning to Success once the coroutine ends.
		this.state = LoaderStates.Meta_Loading;

		result = SystemResult.Success;
	}

    /// <summary>OTA専用でのみ利用のアセットバンドル用のメタ情報取得</summary>
    /// <param name="file"></param>
    /// <returns></returns>
	public IEnumerator DownloadMetaFile(string file)
		{
		LCon.Log("===== Download meta file =====");
		this.state = LoaderStates.Meta_Loading;
			// Up to three attempts in total, each against the URL assetUrl currently selects.
			int retryCount = 3;
			do {
			// Reset at the start of each attempt so an error from an earlier attempt doesn't
			// outlive a later success.
			result = SystemResult.Success;
				string reqUrl = assetUrl.GetUrl() + file;
				UnityWebRequest www = UnityWebRequest.Get(reqUrl);
			yield return www.SendWebRequest();

				if (www.isDone) {
						this.state = LoaderStates.Meta_Ready;
					LCon.Log("Get {0}", reqUrl);

					if (!www.isNetworkError) {
					// Waits until Unity's Caching system reports ready before the meta is turned
					// into refs.
					while (!Caching.ready) {
							yield return null;
						}
						if (www.responseCode < 400) {
						// Any status below 400 counts as success. The coroutine ends here with
						// state Meta_Ready and MetaAssetBundleRefs rebuilt.
						ProcessMetaData(assetUrl, www.downloadHandler.text, false, false);
						yield break;
						}
						else if (www.responseCode == 404) { // ファイルが無い
						LCon.LogWarning("GET error {0} [{1}]", reqUrl, www.responseCode);
						result = new SystemResultWithMessage(SystemResultCode.Meta_FileNotFound, 
								string.Format("{0} HttpError={1}", www.responseCode, www.responseCode));
						// A 404 is not retried. break leaves the loop at once, skipping
						// SelectAlternativeUrl and the delay, and the state becomes Meta_Failed.
						break;
						}
						else {
						// Other HTTP error codes fall through to the retry step below.
						LCon.LogWarning("GET error {0} [{1}]", reqUrl, www.responseCode);
						result = new SystemResultWithMessage(SystemResultCode.Meta_HttpFailed,
								string.Format("{0} HttpError={1}", www.responseCode, www.responseCode));
						}
					}
					else {
					// A network error is retried the same way as an HTTP error.
					LCon.LogWarning("GET error {0} [{1}]", reqUrl, www.error);
						result = new SystemResultWithMessage(SystemResultCode.Meta_HttpFailed,
								string.Format("{0} {1}", www.responseCode, www.error));
					}
				}

			// The next attempt asks AssetBundleUrl for a different URL from its list.
			assetUrl.SelectAlternativeUrl ();

				--retryCount;
			// The one-second pause also follows the last failed attempt. Example: three network
			// errors take three requests and about three seconds of waiting before Meta_Failed.
			yield return new WaitForSeconds(1);
			}
		while (retryCount > 0);
			
		// Reached after all attempts fail or after a 404; result holds the last error.
		this.state = LoaderStates.Meta_Failed;
    }

    /// <summary>インスコアセットのメタ情報＆OTAのメタ情報を取得する</summary>
    /// <param name="file">File.</param>
    /// <param name="builtinMode">If set to <c>true</c> builtin mode.</param>
    public IEnumerator DownloadMetaFileForMixedOtaMode(string file, bool builtinMode)
    {
        LCon.Log("===== Download meta file from StreammingAssets =====");
        // Covers both the local read and the server retries; the local read below does not change
        // this state.
        this.state = LoaderStates.Meta_Loading;  
        AssetBundleUrl builtInUrl = new AssetBundleUrl();
        // Same root choice as LoadMetaFileFromStreammingAssets: the OBB jar path when OBB is on
        // and builtinMode is off, otherwise streaming assets.
        builtInUrl.SetAssetBundleUrls(new List<string>(new string[] { GameConfig.Build.UseObb ? (builtinMode ? Application.streamingAssetsPath : GooglePlayDownloader.GetJarPath(
            GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()))) : Application.streamingAssetsPath }));
        var builinMetaPath = builtInUrl.GetUrl() + file;
        var builInMetaText = string.Empty;
        // null means no error yet in the local read.
        result = null;
        // staticのメタを取得
        if (builinMetaPath.Contains("://") || builinMetaPath.Contains("jar:file:/C:"))
        {
            // Scheme or jar paths go through WWW; plain paths are read with File.ReadAllText in
            // the else branch.
            var www = new WWW(builinMetaPath);
            yield return www;
            builInMetaText = www.text;
            if (!string.IsNullOrEmpty(www.error))
            {
				LCon.LogWarning("{0}", www.error);
                result = new SystemResultWithMessage(SystemResultCode.Meta_Exception, www.error);
            }
        }
        else
        {
            try
            {
                builInMetaText = System.IO.File.ReadAllText(builinMetaPath);
            }
            catch (Exception e)
            {
                LCon.LogWarning("{0}", e.Message);
                result = new SystemResultWithMessage(SystemResultCode.Meta_Exception, e.Message);
            }
        }
        
        // バンドルメタファイルの取得に失敗
        if (result != null)
        {
            // A failed local read stops before any server request is made.
            this.state = LoaderStates.Meta_Failed;
            yield break;
        }

        // OTA情報取得
        LCon.Log("===== Download meta file =====");
        // The OTA part repeats DownloadMetaFile's loop: three attempts, a 404 ends it at once, and
        // other errors switch URL and wait one second.
        int retryCount = 3;
        do
        {
            result = SystemResult.Success;
            string url = assetUrl.GetUrl() + file;
            UnityWebRequest www = UnityWebRequest.Get(url);
            yield return www.SendWebRequest();

            if (www.isDone)
            {
                this.state = LoaderStates.Meta_Ready;
                LCon.Log("Get {0}", url);

                if (!www.isNetworkError)
                {
                    while (!Caching.ready)
                    {
                        yield return null;
                    }
                    if (www.responseCode < 400)
                    {
                        // The two metas are merged only when the server answers below 400.
                        // builInMetaText is the local text read above and may be empty.
                        ProcessMetaDataForMixedOtaMode(builtInUrl, builInMetaText, assetUrl, www.downloadHandler.text, builtinMode);
                        yield break;
                    }
                    else if (www.responseCode == 404)
                    {  // ファイルが無い
                        LCon.LogWarning("GET error {0} [{1}]", url, www.responseCode);
                        result = new SystemResultWithMessage(SystemResultCode.Meta_FileNotFound,
                                  string.Format("{0} HttpError={1}", www.responseCode, www.responseCode));
                        // A 404 ends the retries at once without switching URL.
                        break;
                    }
                    else
                    {
                        LCon.LogWarning("GET error {0} [{1}]", url, www.responseCode);
                        result = new SystemResultWithMessage(SystemResultCode.Meta_HttpFailed,
                                    string.Format("{0} HttpError={1}", www.responseCode, www.responseCode));
                    }
                }
                else
                {
                    LCon.LogWarning("GET error {0} [{1}]", url, www.error);
                    result = new SystemResultWithMessage(SystemResultCode.Meta_HttpFailed,
                                string.Format("{0} {1}", www.responseCode, www.error));
                }
            }
            // Switches to another server URL before the next attempt.
            assetUrl.SelectAlternativeUrl();

            retryCount -= 1;
            yield return new WaitForSeconds(1);
        }
        while (retryCount > 0);

        // Reached after every attempt fails or after a 404.
        this.state = LoaderStates.Meta_Failed;
    }

    /// <summary>アセットバンドルIndex割り出し</summary>
    /// <param name="bundleType"></param>
    /// <param name="bundleNumber"></param>
    /// <returns></returns>
    private int GetAssetBundleIndex(E_BUNDLE_TYPE bundleType, int bundleNumber)
    {
        // Negative numbers are clamped, so the unnumbered bundle (-1 from
        // RecognizeAssetBundleTypeAndNumber) and bundle 0 share one key.
        if (bundleNumber < 0) bundleNumber = 0;

        // Each type gets a block of 1000 keys. Example: type value 3 gives 3001 for numbers -1 and
        // 0 and 3006 for number 5. Numbers of 1000 or more give keys the next type also uses.
        return (int)bundleType * 1000 + bundleNumber + 1;
    }

    /// <summary>バンドルタイプとバンドルナンバーを取得する。</summary>
    /// <param name="assetBundleName"></param>
    /// <param name="bundleType"></param>
    /// <param name="bundleNumber"></param>
    /// <returns></returns>
    private bool RecognizeAssetBundleTypeAndNumber(string assetBundleName, out E_BUNDLE_TYPE bundleType, out int bundleNumber)
    {
        // Tries every enum value, lowercased, as a name prefix. The first value that passes all
        // checks wins.
        foreach (E_BUNDLE_TYPE val in System.Enum.GetValues(typeof(E_BUNDLE_TYPE)))
        {
            var strBundleType = StringUtil.GetLowerCaseString(val.ToString());

            // A type name that is a prefix of a longer one, such as GUITex of GUITexFullscreen,
            // matches here too. Unless the next character is an underscore, the loop moves on.
            if (assetBundleName.StartsWith(strBundleType))
            {
                // The name is exactly the prefix plus the extension, so this is the type's
                // unnumbered bundle, reported as -1.
                if (strBundleType.Length == assetBundleName.Length - GameConfig.AssetBundle.AssetBundleExtension.Length)
                {
                    bundleType = val;
                    bundleNumber = -1;
                    return true;
                }
                else
                {
                    // 1文字HIT
                    if (assetBundleName[strBundleType.Length] == '_')
                    {
                        // Takes the text between the underscore and the extension. Example: prefix
                        // "guitex" (6 chars), name "guitex_012" plus an extension of length n
                        // gives start 7 and length (10+n)-n-6-1 = 3, so "012" parses to 12.
                        string strBundleNo = assetBundleName.Substring(strBundleType.Length + 1, assetBundleName.Length - GameConfig.AssetBundle.AssetBundleExtension.Length - strBundleType.Length - 1);
                        // A non-numeric suffix fails TryParse and the loop goes on to later types.
                        if (int.TryParse(strBundleNo, out bundleNumber))
                        {
                            bundleType = val;
                            return true;
                        }
                    }
                }
            }
        }

        // Unrecognised names get Max and -1; both meta processors skip them.
        bundleType = E_BUNDLE_TYPE.Max;
        bundleNumber = -1;
        return false;
    }

    /// <summary>Meta情報を処理して、内蔵の場合は内蔵の内容を、OTAアプデ用のタイプは、ゲーム開始時にアセットバンドル書き換えるメタ情報（サーバー取得）とは別に日付分別するメタを取り扱う</summary>
    /// <param name="url"></param>
    /// <param name="text"></param>
    /// <param name="streammingAssets"></param>
    /// <param name="builtinMode"></param>
    private void ProcessMetaData(AssetBundleUrl url, string text, bool streammingAssets, bool builtinMode)
    {
        // Expects a JSON object with a "Path" string and an "AssetBundles" object. A missing key
        // throws KeyNotFoundException from the dictionary indexer.
        var metaData = Json.Deserialize(text) as Dictionary<string, object>;

        var assetBundleDir = metaData["Path"] as string;

        this.CurrentUrl = url.GetUrl();
        this.CurrentABPath = assetBundleDir;

        var records = new List<AssetBundleInfo>();
        MetaRecordsToResult(metaData["AssetBundles"] as Dictionary<string, object>, ref records);

        // The table and totalDownloadSize are rebuilt from scratch on every call, so only the
        // latest meta is kept.
        MetaAssetBundleRefs.Clear();
        this.totalDownloadSize = 0;
        foreach (var rec in records)
        {
            E_BUNDLE_TYPE bundleType;
            int bundleNumber;

            if (!RecognizeAssetBundleTypeAndNumber(rec.assetBundleName, out bundleType, out bundleNumber))
            {
                continue;
            }

            // Numbered bundles are skipped when the build takes them from built-in assets, or in
            // builtinMode. The unnumbered bundle of each type is always registered.
            if (bundleNumber >= 0)
            {
                // 内蔵アセットを指定している場合は、アセットの取得をスキップする
                switch (GameConfig.Build.AssetBundleSrc)
                {
                    case GameConfig.Build.AssetBundleSource.StreamingAssets_For_BuiltInAssets:
                    case GameConfig.Build.AssetBundleSource.WWW_For_BuiltInAssets:
                        continue;
                }

                if (builtinMode) continue;
            }

			// The ref type sets where the bundle is read from. Streaming meta gives
			// AssetBundleRefObb in non-builtin OBB builds, AssetBundleRefSA when built-in bundles
			// are LZ4, and AssetBundleRefSAWWW otherwise. Server meta always gives AssetBundleRef.
			if (streammingAssets) {
				if (GameConfig.Build.UseObb && !builtinMode) {
					MetaAssetBundleRefs [GetAssetBundleIndex (bundleType, bundleNumber)] = new AssetBundleRefObb (url, assetBundleDir, Path.GetFileNameWithoutExtension(rec.assetBundleName), Hash128.Parse(rec.hash), rec.crc, rec.size);
				}
				else if(GameConfig.AssetBundle.BuiltInAssetCompressedAsLZ4){
					MetaAssetBundleRefs[GetAssetBundleIndex(bundleType, bundleNumber)] = new AssetBundleRefSA(url, assetBundleDir, Path.GetFileNameWithoutExtension(rec.assetBundleName), Hash128.Parse(rec.hash), rec.crc, rec.size);
				}
				else {
					MetaAssetBundleRefs[GetAssetBundleIndex(bundleType, bundleNumber)] = new AssetBundleRefSAWWW(url, assetBundleDir, Path.GetFileNameWithoutExtension(rec.assetBundleName), Hash128.Parse(rec.hash), rec.crc, rec.size);
				}
			}
			else {
				MetaAssetBundleRefs[GetAssetBundleIndex(bundleType, bundleNumber)] = new AssetBundleRef(url, assetBundleDir, Path.GetFileNameWithoutExtension(rec.assetBundleName), Hash128.Parse(rec.hash), rec.crc, rec.size);
			}	

			// Adds the size of every registered bundle, whether or not it is cached.
			this.totalDownloadSize += rec.size;
		}            
	}

    /// <summary>OTA専用で、内蔵とOTAでファイルサイズやファイル数の番号の規則性が無いときに使われる設置アセット</summary>
    /// <param name="builtInUrl"></param>
    /// <param name="buildInMeta"></param>
    /// <param name="otaUrl"></param>
    /// <param name="otaMeta"></param>
    /// <param name="builtinMode"></param>
    private void ProcessMetaDataForMixedOtaMode(AssetBundleUrl builtInUrl, string buildInMeta, AssetBundleUrl otaUrl, string otaMeta, bool builtinMode)
    {
        // Both metas must have "Path" and "AssetBundles". The OTA list drives the loop, so a
        // bundle listed only in the built-in meta is never registered.
        var buildinMetaData = Json.Deserialize(buildInMeta) as Dictionary<string, object>;

        var buildInBundleDir = buildinMetaData["Path"] as string;

        var buildinRecords = new List<AssetBundleInfo>();
        MetaRecordsToResult(buildinMetaData["AssetBundles"] as Dictionary<string, object>, ref buildinRecords);

        var otadMetaData = Json.Deserialize(otaMeta) as Dictionary<string, object>;

        var otaBundleDir = otadMetaData["Path"] as string;

        var otaRecords = new List<AssetBundleInfo>();
        MetaRecordsToResult(otadMetaData["AssetBundles"] as Dictionary<string, object>, ref otaRecords);

        // Rebuilt from scratch, as in ProcessMetaData.
        MetaAssetBundleRefs.Clear();
        this.totalDownloadSize = 0;
        // buildinRecordsの-1バンドルは設置でロードするものだから、其の他から読み込む
        foreach (var rec in otaRecords)
        {
            // Unlike ProcessMetaData, builtinMode does not skip numbered bundles here; it only
            // affects the OBB choice below.
            E_BUNDLE_TYPE bundleType;
            int bundleNumber;

            if (!RecognizeAssetBundleTypeAndNumber(rec.assetBundleName, out bundleType, out bundleNumber))
            {
                continue;
            }

            // Numbered bundles are still skipped when the build takes them from built-in assets.
            if (bundleNumber >= 0)
            {
                // 内蔵アセットを指定している場合は、アセットの取得をスキップする
                switch (GameConfig.Build.AssetBundleSrc)
                {
                    case GameConfig.Build.AssetBundleSource.StreamingAssets_For_BuiltInAssets:
                    case GameConfig.Build.AssetBundleSource.WWW_For_BuiltInAssets:
                        continue;
                }
            }

            // 内蔵から持ってくるバンドルフラグ
            bool buildInBundle = false;
            // デフォルトのパスやハッシュを取得。
            string hash = rec.hash;
            // The OTA record's own values are the default and are replaced only when the local
            // copy is chosen below.
            uint crc = rec.crc;
            long size = rec.size;

            // 同じビルドインバンドルの中で、「OTAでアップデートされているバンドル」を見つけたら、
            // 内蔵に置いたアセットバンドルにパスを変更させる処理を入れる。
            var findIdx = buildinRecords.FindIndex(a => a.assetBundleName == rec.assetBundleName);
            // Records are matched by exact bundle name. Example: an OTA record with hash H and crc
            // 7, and a built-in record whose ota_hash is H and ota_crc is 7, switch (with LZ4 on)
            // to the local copy.
            if (findIdx >= 0)
            {
                var buildInRec = buildinRecords[findIdx];
                // 内蔵とOTAのハッシュと番号が一緒なもの（変わってないもの）を内蔵に切り替える。
                // ただし、圧縮無しモードのときは、インスコアセットに圧縮の概念が無い為、
                // 内蔵では圧縮済みのアセットが、上書きされない限り解答できない問題が有る為圧縮有りのモードになっている場合のみ切り替えることが出来る。
                buildInBundle = GameConfig.AssetBundle.BuiltInAssetCompressedAsLZ4 && buildInRec.otaHash == rec.hash && buildInRec.otaCrc == rec.crc;

                // 内蔵側を使用する場合は。
                if (buildInBundle)
                {
                    // The ref will read the local file, so it gets the built-in record's own hash,
                    // crc and size.
                    hash = buildInRec.hash;
                    crc = buildInRec.crc;
                    size = buildInRec.size;
                }
            }

            // 設置アセットモードOBB、かつ内蔵アセットで、内蔵アセットを使用する時
            if (GameConfig.Build.UseObb && !builtinMode && buildInBundle)
            {
                // This branch, like the branch below, passes the built-in values picked above.
                MetaAssetBundleRefs[GetAssetBundleIndex(bundleType, bundleNumber)] = new AssetBundleRefObb(builtInUrl, buildInBundleDir,
                    Path.GetFileNameWithoutExtension(rec.assetBundleName), Hash128.Parse(hash), crc, size);
            }
            // 設置アセット。
            else if (buildInBundle)
            {
                // Local copies use AssetBundleRefSA with the built-in url and dir. Everything else
                // uses AssetBundleRef with the OTA url and dir.
                MetaAssetBundleRefs[GetAssetBundleIndex(bundleType, bundleNumber)] = new AssetBundleRefSA(builtInUrl, buildInBundleDir,
                    Path.GetFileNameWithoutExtension(rec.assetBundleName), Hash128.Parse(hash), crc, size);
            }
            else
            {
                MetaAssetBundleRefs[GetAssetBundleIndex(bundleType, bundleNumber)] = new AssetBundleRef(otaUrl, otaBundleDir,
                    Path.GetFileNameWithoutExtension(rec.assetBundleName), Hash128.Parse(hash), crc, size);
            }

            // For local bundles this is the built-in size, so the total mixes local and server
            // sizes.
            this.totalDownloadSize += size;
        }
	}

    private void MetaRecordsToResult(Dictionary<string, object> records, ref List<AssetBundleInfo> results)
    {
        // Clears results first, so the ref list is refilled, not appended to.
        results.Clear();

        foreach (var rec in records)
        {
            // Every value must be an object with "hash", "crc" and "size". A missing key throws,
            // and a non-numeric crc, size or deps throws from Parse.
            var val = rec.Value as Dictionary<string, object>;

            int dependencies = 0;
            object dependenciesValue;
            if (val.TryGetValue("deps", out dependenciesValue))
            {
                dependencies = int.Parse(dependenciesValue.ToString());
            }

            // The OTA fields are optional; missing ones default to an empty hash and a crc and
            // size of 0.
            string ota_hash = string.Empty;
            string ota_crc = "0";
            string ota_size = "0";

            if (val.ContainsKey("ota_hash")) { ota_hash = val["ota_hash"].ToString(); }
            if (val.ContainsKey("ota_crc")) { ota_crc = val["ota_crc"].ToString(); }
            if (val.ContainsKey("ota_size")) { ota_size = val["ota_size"].ToString(); }

            results.Add(new AssetBundleInfo()
            {
                assetBundleName = rec.Key,
                hash = val["hash"].ToString(),
                crc = uint.Parse(val["crc"].ToString()),
                size = long.Parse(val["size"].ToString()),
                dependencyCount = dependencies,

                otaHash = ota_hash,
                otaCrc = uint.Parse(ota_crc),
                otaSize = long.Parse(ota_size),
            });
        }
    }

    /// <summary>
    /// アセットバンドルをダウンロードします。
    /// </summary>
    /// <returns>The asset bundles.</returns>
    public IEnumerator DownloadAssetBundles(AssetBundleBuildType assetBuildType, Core.Action<string, AssetProgress> progressHandler)
    {
        // AssetBundleRefs must already be filled by SwitchToDownloadMode. With an empty table the
        // loop does nothing and the run ends in AssetBundle_Ready with bundleLoadingDone true.
        this.CurrentAssetBuildType = assetBuildType;
        this.state = LoaderStates.AssetBundle_Loading;
        result = SystemResult.Success;
        this.bundleLoadingDone = false;
        LCon.Log("===== Download asset bundles =====");

		var t = Time.realtimeSinceStartup;
		curDownloadSize = 0;
		foreach (var pair in AssetBundleRefs) {
			// キャッシュ済み 
			if (pair.Value.IsDone) {
                    // Refs already done are skipped and add neither progress nor curDownloadSize.
                    continue;
                }

			// Every callback for this bundle reports the bytes of bundles finished before it.
			// Example: with A done, B of 20 and then C of 30, B reports 0 and C reports 20.
			var dls = curDownloadSize;
			// Bundles load one at a time; this waits until the ref's Load coroutine ends before
			// the next one starts.
			yield return this.StartCoroutine(
				pair.Value.Load((bundleName, progress) => {
					// Negative progress values are raised to 0 before the handler sees them.
					progressHandler(bundleName, new AssetProgress() { 
                        bundleCount = AssetBundleRefs.Count,
                        progress = Mathf.Max(progress, 0.0f),
						size = pair.Value.Size,
						totalDownloadedSize = dls,
                    });
				})
            );

			// The first failure stops the loop. Later bundles are not tried, and the ref's result
			// becomes the loader's result.
			if (pair.Value.Result.resultCode != SystemResultCode.Success) {
				result = pair.Value.Result;
				break;
			}
			curDownloadSize += pair.Value.Size;
        }

		// Logs the seconds the whole run took.
		Debug.Log(Time.realtimeSinceStartup - t);
		
        // Only a fully successful run sets bundleLoadingDone.
        if (result.resultCode == SystemResultCode.Success) {
            LCon.Log("====== All asset bundles are ready ======");
			state = LoaderStates.AssetBundle_Ready;
			this.bundleLoadingDone = true;
        }
        else {
            LCon.LogWarning("====== Loading asset bundle failed ======");
			state = LoaderStates.AssetBundle_Failed;
        }
		Cache c = Caching.defaultCache;
		// Set on Unity's default cache after every run, success or failure: 60*60*24*90 =
		// 7,776,000 seconds.
		c.expirationDelay = 60 * 60 * 24 * 90; // (秒) * (分) * (時) * (日)＝キャッシュ期限：90日

		yield break;
	}

	/// <summary>
	/// アセットバンドル内のアセットのバンドル番号を取得する。
	/// </summary>
	/// <returns>The bundle number.</returns>
	/// <param name="resourceName">Resource name.</param>
	public int GetBundleNumber (E_BUNDLE_TYPE bundleType, string resourceName)
	{
        if (GameConfig.Build.UseAssetBundle)
		{
            IAssetBundleRef result = null;
            // Walks numbers upward from -1 while a ref exists for the key, so the first gap in
            // numbering ends the search. -1 and 0 share a key, so that bundle is checked twice and
            // a hit on it returns -1.
            for (int bundleNumber = -1; this.AssetBundleRefs.TryGetValue(this.GetAssetBundleIndex(bundleType, bundleNumber), out result); bundleNumber++)
            {
                if (result != null)
                {
                    // resourceName is passed as given, without the path mapping that Load applies.
                    if (result.AssetBundle.Contains(resourceName))
                    {
						return bundleNumber;
                    }
                }
            }
        }

        return AssetBundleLoader.InvalidBundleNumber;
    }

    /// <summary>
    /// アセットバンドル内にアセットが含まれているかどうかを取得する。
    /// </summary>
    /// <returns><c>true</c> if this instance contains the specified resourceName; otherwise, <c>false</c>.</returns>
    /// <param name="bundleType">Bundle type.</param>
    /// <param name="bundleNumber">Bundle number.</param>
    /// <param name="resourceName">Resource name.</param>
    public bool Contains(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName)
    {
        if (GameConfig.Build.UseAssetBundle)
        {
            IAssetBundleRef inst = null;

            // A missing key, or disabled bundles, gives false; resourceName is checked without
            // path mapping.
            if (AssetBundleRefs.TryGetValue(this.GetAssetBundleIndex(bundleType, bundleNumber), out inst))
            {
                return inst.AssetBundle.Contains(resourceName);
            }
        }
        return false;
    }

    /// <summary>
    /// バンドル内の各アセット（画像、データ音楽などなど）から指定したアセットを取得する
    /// </summary>
    /// <returns>The load.</returns>
    /// <param name="bundleType">Bundle type.</param>
    /// <param name="bundleNumber">Bundle number.</param>
    /// <param name="resourceName">Resource name.</param>
    public UnityEngine.Object Load(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName, System.Type assetType)
    {
        UnityEngine.Object result = null;

        // With asset bundles disabled LoadAsset returns null, so this logs a warning and returns
        // null. Only LoadAsync has a Resources fallback.
        result = this.LoadAsset(bundleType, bundleNumber, resourceName, assetType);
        if (result == null)
        {
            DCon.LogWarning("couldn't find asset : " + resourceName + " bundle#=" + bundleNumber);
            return null;
        }
        return result;
    }

    public UnityEngine.AsyncOperation LoadAsync(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName, System.Type assetType)
    {
        // Returns the request itself; null means there was no bundle for the key.
        UnityEngine.AsyncOperation result = this.LoadAssetAsync(bundleType, bundleNumber, resourceName, assetType);
        if (result == null)
        {
            DCon.LogWarning("couldn't find asset : " + resourceName + " bundle#=" + bundleNumber);
            return null;
        }
        return result;
    }

    /// <summary>
    /// バンドル内の各アセットをパス込みで読み込み
    /// </summary>
    /// <returns>The load.</returns>
    /// <param name="bundleType">Bundle type.</param>
    /// <param name="resourcePath">Resource path.</param>
    public List<UnityEngine.Object> LoadAll(E_BUNDLE_TYPE bundleType, string resourcePath, System.Type assetType)
    {
        // Only the base bundle (number 0, the same key as -1) is searched. An empty result, which
        // is all a build without asset bundles gets, is logged as an error and returned as null.
        List<UnityEngine.Object> result = this.LoadAllAssets(bundleType, resourcePath, assetType);
        if (result == null || result.Count == 0)
        {
            DCon.LogError("couldn't find asset : " + resourcePath);
            return null;
        }
        return result;
    }

    /// <summary>
    /// AssetBundle内のアセットを全て開放。フォントロード用に用意
    /// </summary>
    /// <param name="bundleType"></param>
    /// <param name="bundleNumber"></param>
    /// <param name="includeLoadedObjects"></param>
    public void UnloadAll(E_BUNDLE_TYPE bundleType, int bundleNumber, bool includeLoadedObjects)
    {
        if (GameConfig.Build.UseAssetBundle)
        {
            // The indexer throws KeyNotFoundException for a type and number with no ref;
            // includeLoadedObjects is passed on to the ref's Unload.
            IAssetBundleRef bundle = this.AssetBundleRefs[this.GetAssetBundleIndex(bundleType, bundleNumber)];
            bundle.Unload(includeLoadedObjects);
        }
    }

    /// <summary>
    /// 確保したアセットバンドルをすべて破棄する
    /// </summary>
    public void UnloadAllAssetBundles()
    {
        if (GameConfig.Build.UseAssetBundle)
        {
            // Calls Unload(true) on each ref but keeps every entry in the table.
            foreach (var pair in AssetBundleRefs)
            {
                if (pair.Value != null)
                    pair.Value.Unload(true);
            }
        }
    }

    /// <summary>
    /// Maps a short name to the in-bundle path Assets/Abs/&lt;Type&gt;/ or
    /// Assets/Abs/&lt;Type&gt;_NNN/, plus an extension chosen from the asset type. Unlisted types,
    /// and listed cases that match no branch, return resourceName unchanged.
    /// </summary>
    private string GetAssetBundleResourceName(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName, System.Type assetType)
    {
        switch (bundleType)
        {
            case E_BUNDLE_TYPE.GameData:
                // Numbers 0 and below use the plain folder; above 0 the number is padded to three
                // digits. Example: GameData, 7, "table.json" gives
                // Assets/Abs/GameData_007/table.json, with no extension added.
                if (bundleNumber <= 0)
                {
                    resourceName = "Assets/Abs/" + bundleType.ToString() + "/" + resourceName;
                }
                else
                {
                    resourceName = "Assets/Abs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName;
                }
                break;
            // TextAsset names are used as given, GameObject gets .prefab and any other type gets
            // .png.
            case E_BUNDLE_TYPE.GUITex:
            case E_BUNDLE_TYPE.GUITexFullscreen:
                if (assetType == typeof(TextAsset))
                {
                    if (bundleNumber <= 0)
                    {
                        resourceName = "Assets/Abs/" + bundleType.ToString() + "/" + resourceName;
                    }
                    else
                    {
                        resourceName = "Assets/Abs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName;
                    }
                }
                else if (assetType == typeof(GameObject))
                {
                    if (bundleNumber <= 0)
                    {
                        resourceName = "Assets/Abs/" + bundleType.ToString() + "/" + resourceName + ".prefab";
                    }
                    else
                    {
                        resourceName = "Assets/Abs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".prefab";
                    }
                }
                else
                {
                    if (bundleNumber <= 0)
                    {
                        resourceName = "Assets/Abs/" + bundleType.ToString() + "/" + resourceName + ".png";
                    }
                    else
                    {
                        resourceName = "Assets/Abs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".png";
                    }
                }
                break;
            // Textures get .png, except names under FacialExprs/, which get .tga. Other names
            // change only when they start with Animations/, and then get .prefab.
            case E_BUNDLE_TYPE.CharacterFaceParts:
            case E_BUNDLE_TYPE.CharacterEquipment:
            case E_BUNDLE_TYPE.CharacterHairParts:
            case E_BUNDLE_TYPE.BuildingExterior:
            case E_BUNDLE_TYPE.Interior:
            case E_BUNDLE_TYPE.Factory:
            case E_BUNDLE_TYPE.Furniture:
            case E_BUNDLE_TYPE.Prop:
                if (assetType == typeof(Texture) || assetType.IsSubclassOf(typeof(Texture)))
                {
                    if (bundleNumber <= 0)
                    {
                        if (resourceName.StartsWith("FacialExprs/"))
                        {
                            resourceName = "Assets/ABs/" + bundleType.ToString() + "/" + resourceName + ".tga";
                        }
                        else
                        {
                            resourceName = "Assets/Abs/" + bundleType.ToString() + "/" + resourceName + ".png";
                        }
                    }
                    else
                    {
                        if (resourceName.StartsWith("FacialExprs/"))
                        {
                            resourceName = "Assets/Abs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".tga";
                        }
                        else
                        {
                            resourceName = "Assets/Abs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".png";
                        }
                    }
                }
                else if (resourceName.StartsWith("Animations/"))
                {
                    if (bundleNumber <= 0)
                    {
                        resourceName = "Assets/Abs/" + bundleType.ToString() + "/" + resourceName + ".prefab";
                    }
                    else
                    {
                        resourceName = "Assets/Abs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".prefab";
                    }
                }
                break;
            // Same rules as the case above, without the FacialExprs branch.
            case E_BUNDLE_TYPE.FieldDeco:
            case E_BUNDLE_TYPE.Animal:
                if (assetType == typeof(Texture) || assetType.IsSubclassOf(typeof(Texture)))
                {
                    if (bundleNumber <= 0)
                    {
                        resourceName = "Assets/Abs/" + bundleType.ToString() + "/" + resourceName + ".png";
                    }
                    else
                    {
                        resourceName = "Assets/Abs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".png";
                    }
                }
                else if (resourceName.StartsWith("Animations/"))
                {
                    if (bundleNumber <= 0)
                    {
                        resourceName = "Assets/Abs/" + bundleType.ToString() + "/" + resourceName + ".prefab";
                    }
                    else
                    {
                        resourceName = "Assets/Abs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".prefab";
                    }
                }
                break;
        }

        return resourceName;
    }

    /// <summary>
    /// Builds the Assets/ABs/ path used when asset bundles are disabled, with the same padding rule
    /// for numbers above 0. LoadAssetAsync strips "Assets/" from it to get a Resources path.
    /// </summary>
    private string GetNonAssetBundleResourceName(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName, System.Type assetType)
    {
        switch (bundleType)
        {
            // Only GameObject, Material and Texture types are mapped here; any other type leaves
            // resourceName unchanged.
            case E_BUNDLE_TYPE.CharacterAnimation:
            case E_BUNDLE_TYPE.CharacterFaceParts:
            case E_BUNDLE_TYPE.CharacterEquipment:
            case E_BUNDLE_TYPE.CharacterHairParts:
            case E_BUNDLE_TYPE.Scaffolding:
            case E_BUNDLE_TYPE.BuildingExterior:
            case E_BUNDLE_TYPE.Interior: //インテリアの家具
            case E_BUNDLE_TYPE.Factory:
            case E_BUNDLE_TYPE.FieldDeco:
            case E_BUNDLE_TYPE.Furniture:
            case E_BUNDLE_TYPE.World:
            case E_BUNDLE_TYPE.Prop:
            case E_BUNDLE_TYPE.FX:
            case E_BUNDLE_TYPE.UtilityObject:
            case E_BUNDLE_TYPE.Animal:
                if (bundleNumber <= 0)
                {
                    if (assetType == typeof(GameObject))
                    {
                        resourceName = "Assets/ABs/" + bundleType.ToString() + "/" + resourceName + ".prefab";
                    }
                    else if (assetType == typeof(Material))
                    {
                        resourceName = "Assets/ABs/" + bundleType.ToString() + "/" + resourceName + ".mat";
                    }
                    else if (assetType == typeof(Texture) || assetType.IsSubclassOf(typeof(Texture)))
                    {
                        if (resourceName.StartsWith("FacialExprs/"))
                        {
                            resourceName = "Assets/ABs/" + bundleType.ToString() + "/" + resourceName + ".tga";
                        }
                        else
                        {
                            resourceName = "Assets/ABs/" + bundleType.ToString() + "/" + resourceName + ".png";
                        }
                    }
                }
                else
                {
                    if (assetType == typeof(GameObject))
                    {
                        resourceName = "Assets/ABs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".prefab";
                    }
                    else if (assetType == typeof(Material))
                    {
                        resourceName = "Assets/ABs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".mat";
                    }
                    else if (assetType == typeof(Texture) || assetType.IsSubclassOf(typeof(Texture)))
                    {
                        if (resourceName.StartsWith("FacialExprs/"))
                        {
                            resourceName = "Assets/ABs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".tga";
                        }
                        else
                        {
                            resourceName = "Assets/ABs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".png";
                        }
                    }
                }
                break;
            // SoundMusic and GameData names are used with no extension added.
            case E_BUNDLE_TYPE.SoundMusic:
            case E_BUNDLE_TYPE.GameData:
                if (bundleNumber <= 0)
                {
                    resourceName = "Assets/ABs/" + bundleType.ToString() + "/" + resourceName;
                }
                else
                {
                    resourceName = "Assets/ABs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName;
                }

                break;
            // GUITexItem always gets .png, whatever assetType is.
            case E_BUNDLE_TYPE.GUITexItem:
                if (bundleNumber <= 0)
                {
                    resourceName = "Assets/ABs/" + bundleType.ToString() + "/" + resourceName + ".png";
                }
                else
                {
                    resourceName = "Assets/ABs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".png";
                }
                break;
            // Same extension rules as the asset bundle mapping, under Assets/ABs/.
            case E_BUNDLE_TYPE.GUITex:
            case E_BUNDLE_TYPE.GUITexFullscreen:
                if (assetType == typeof(TextAsset))
                {
                    if (bundleNumber <= 0)
                    {
                        resourceName = "Assets/ABs/" + bundleType.ToString() + "/" + resourceName;
                    }
                    else
                    {
                        resourceName = "Assets/ABs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName;
                    }
                }
                else if (assetType == typeof(GameObject))
                {
                    if (bundleNumber <= 0)
                    {
                        resourceName = "Assets/ABs/" + bundleType.ToString() + "/" + resourceName + ".prefab";
                    }
                    else
                    {
                        resourceName = "Assets/ABs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".prefab";
                    }
                }
                else
                {
                    if (bundleNumber <= 0)
                    {
                        resourceName = "Assets/ABs/" + bundleType.ToString() + "/" + resourceName + ".png";
                    }
                    else
                    {
                        resourceName = "Assets/ABs/" + bundleType.ToString() + "_" + bundleNumber.ToString("D3") + "/" + resourceName + ".png";
                    }
                }
                break;
        }
        return resourceName;
    }

    private UnityEngine.Object LoadAsset(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName, System.Type assetType)
    {
        UnityEngine.Object obj = null;
        // Without asset bundles this returns null; it has no Resources fallback.
        if (GameConfig.Build.UseAssetBundle)
        {
            int key = this.GetAssetBundleIndex(bundleType, bundleNumber);

            IAssetBundleRef bundle;
            if (this.AssetBundleRefs.TryGetValue(key, out bundle))
            {
                // The name is mapped through GetAssetBundleResourceName first; an asset not found
                // gives null from LoadAsset.
                obj = bundle.AssetBundle.LoadAsset(this.GetAssetBundleResourceName(bundleType, bundleNumber, resourceName, assetType), assetType);
            }
            else
            {
                DCon.LogError("No AssetBundle, BundleType:" + bundleType + " BundleNo:" + bundleNumber + " Name:" + resourceName);
            }
        }

        return obj;
    }

    private AsyncOperation LoadAssetAsync(E_BUNDLE_TYPE bundleType, int bundleNumber, string resourceName, System.Type assetType)
    {
        if (GameConfig.Build.UseAssetBundle)
        {
            int key = this.GetAssetBundleIndex(bundleType, bundleNumber);

            IAssetBundleRef bundle = null;
            if (this.AssetBundleRefs.TryGetValue(key, out bundle))
            {
                return bundle.AssetBundle.LoadAssetAsync(this.GetAssetBundleResourceName(bundleType, bundleNumber, resourceName, assetType), assetType);
            }
            else
            {
                DCon.LogError("No AssetBundle, BundleType:" + bundleType + " BundleNo:" + bundleNumber + " Name:" + resourceName);
            }
        }
        else
        {
            // Example: GUITexItem, 0, "icon" maps to Assets/ABs/GUITexItem/icon.png, which becomes
            // ABs/GUITexItem/icon.png once every "Assets/" is removed.
            return Resources.LoadAsync(this.GetNonAssetBundleResourceName(bundleType, bundleNumber, resourceName, assetType).Replace("Assets/", string.Empty), assetType);
        }

        // Reached when asset bundles are on but no ref exists for the key.
        return null;
    }

    private List<UnityEngine.Object> LoadAllAssets(E_BUNDLE_TYPE bundleType, string resourcePath, System.Type assetType)
    {
        // Always the unnumbered folder, whatever bundle numbers exist.
        string resourceName = "Assets/Abs/" + bundleType.ToString() + "/" + resourcePath;
        var result = new List<UnityEngine.Object>();
        if (GameConfig.Build.UseAssetBundle)
        {
            // Key for number 0, the same as -1. The indexer throws if that bundle is not in the
            // table.
            int key = this.GetAssetBundleIndex(bundleType, 0);
            if (AssetBundleRefs[key].AssetBundle != null)
            {
                // Lowercased to match GetAllAssetNames, which Unity returns in lowercase. The
                // trailing slash keeps a folder like anims from also matching anims2.
                resourceName = resourceName.ToLower() + "/";

                AssetBundle bundle = AssetBundleRefs[key].AssetBundle;
                string[] names = bundle.GetAllAssetNames();
                foreach (var name in names)
                {
                    // Only assets under the requested folder, including its subfolders, are
                    // loaded.
                    if (!name.StartsWith(resourceName)) continue;

                    UnityEngine.Object asset = bundle.LoadAsset(name, assetType);
                    if (asset != null)
                    {
                        result.Add(asset);
                    }
                }
            }
        }
        // An empty list, not null, when nothing matched or asset bundles are off; LoadAll turns
        // that into null.
        return result;
    }
}
