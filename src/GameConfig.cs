using UnityEngine;
using System;

public static class GameConfig {
	#region Network Constants
	public const int CylarixHubLoginTimeOutInSec = 5;

	public const int AuthMaxRetry = 1;
	public const double ReAuthDelayInSec = 3.0;

	public const int EthernetHeaderSize = 18;
	public const int EthernetMinPayloadSize = 46;   // smallest frame size is 64 bytes; 18 bytes of that are header overhead.
	public const int TcpIpHeaderSize = 40;
	public const int TcpMTUSize = 1500;
	public const int TcpMSSSize = TcpMTUSize - TcpIpHeaderSize;
	public const int TcpAckSize = 52;
	public const int PayloadHeaderSize = 22;
	#endregion
	
	#region Input Constants
	public const float LongPressTimeForPlaceUI = 0.2f;
	public const float LongPressTimeForPlace = 0.5f;
	#endregion

	public const Talkative.EventBits PeriEventMask = Talkative.EventBits.Size;

	public static bool PreloadTalkativeResource = false;
	public static bool LoggingDebug = true;
	public static bool LoggingNetwork = true;
	public static bool LoggingDev = true;
	public static bool LoggingQuest = true;
	public static bool LoggingAgent = true;

	public static bool RedirectNetToDebug = false;
	public static bool RedirectQuestToDebug = false;
	public static bool RedirectAgentToDebug = false;
	public static bool DebugEventLog = false;

	public static bool EnableNetStats = true;

	public static float PeripheralScanRangeCharacter = 5f;
	public static float PeripheralScanInterval = 1f;
	public static float TalkOutOfRangeDistance = 7f;
	public static float TalkTrackingInterval = 1f;
	public static float TalkInterval = 3f;
	public static float PeriEventGatheringInterval = 0.25f;
	public static float PeriEventGatheringIntervalOnIdle = 15f;
	public static float DialogMaxDistance = 10f;
	public static float BubbleTalkTime = 5f;
	public static readonly Color BubbleTalkTintColor = Color.white;
	public static float ChatTalkTime = 5f;
	public static readonly Color32 ChatTalkTintColor = new Color32(255, 215, 0, 255);
	public static int GlobalChatMaxCount = 130;
	public static int TownChatMaxCount = 100;
	public static bool EnableAgentLog = false;
	public static bool EnableAgentOptInLog = false;

	public static Color FishColorInWater = new Color(0f, 0.19607843f, 0.47058824f, 0.627451f);
	public static Color FishColorInAir = new Color(0.627451f, 0.627451f, 0.627451f, 1f);
	public static Color FishColorInAquarium = new Color(0.627451f, 0.627451f, 0.627451f, 1f);

	public static readonly string ColorError = NGUIText.EncodeColor(new Color32(255, 0, 0, 255));
	public static readonly string ColorWarning = NGUIText.EncodeColor(new Color32(255, 100, 100, 255));
	public static readonly string ColorUserLog = NGUIText.EncodeColor(new Color32(255, 180, 160, 255));
	public static readonly string ColorEvent = NGUIText.EncodeColor(new Color32(92, 255, 255, 255));
	public static readonly string ColorQuestPhaseTrans = NGUIText.EncodeColor(new Color32(255, 248, 0, 255));
	public static readonly string ColorQuestCompleted = NGUIText.EncodeColor(new Color32(225, 174, 0, 255));
	public static readonly string ColorSay = NGUIText.EncodeColor(new Color32(42, 11, 250, 255));

	#region Availability Constants

	public const float AvatarMoveSpeed = 1f;

	#region Item RefIDs

	public const int ItemRefID_Stick = 21014;
	public const int ItemRefID_Fishrod = 21015;
	public const int ItemRefID_PondFishingrod = 21017;
	public const int ItemRefID_Clamhoe = 21001;
	public const int ItemRefID_Ax = 21002;
	public const int ItemRefID_Pot = 21016;
	public const int ItemRefID_Phone = 22001;
	public const int ItemRefID_Slingshot = 22002;
	public const int ItemRefID_Saw = 21018;
	public const int ItemRefID_Trowel = 21019;
	public const int ItemRefID_ChickenFeed = 20119;
	public const int ItemRefID_CowFeed = 20122;
	public const int ItemRefID_PigFeed = 20257;

	#endregion

	#region Objects RefIDs

	public const int PropRefID_Farm = 1009;

	public const int PosyRefID = 66666;
	public const int PosyAdvertRefID = 66667;
	public const int LetterRefID = 77777;
	public const int LetterAdvertRefID = 77778;
	public const int PackageRefID = 88888;
	public const int PackageAdvertRefID = 88889;

	public const int ShellfishRefID = 1000;

	#endregion

	#region NPC RefIDs
	public const int NpcRefID_HairDesigner = 1371;
	public const int NpcRefID_Tent = 2004;
	public const int NpcRefID_Sailor = 1370;
	public const int NpcRefID_CraftShop = 1372;
	#endregion
	#endregion

	public const float LODDistance_CowEye = 25f;
	public const float LODDistance_SheepEye = 35f;

	#region DevConsole View
	public const int DevConsoleCommandHistoryLines = 10;
	public const int DevConsoleBufferLines = 1024;
	#endregion

	public const int PartMaleBodyRefId = 10001;
	public const int PartMaleHairRefId = 10000;
	public const int PartMaleFaceRefId = 10002;
	public const int PartFemaleBodyRefId = 10004;
	public const int PartFemaleHairRefId = 10003;
	public const int PartFemaleFaceRefId = 10005;

	public const float PondFishingTimeInSec = 5f;

	public const int NpcTownOwnerRefID = 2007;
	public const int NpcTownOwnerLevel = 60;
	public const long NpcTownID = -1L;

	public const string blockPosPrefix = "BlockPos_";

	private const string EntryMetaUrlVariable = "ENTRY_META_URL";
	private const string ConfigFilename = "GameConfig.txt";
	private static string entryMetaUrl;

	/// <summary>
	/// Where the entry meta is fetched from; the meta names the entry server and the other
	/// addresses. Read once from the ENTRY_META_URL environment variable, else from an
	/// "EntryMetaUrl=..." line of GameConfig.txt in the persistent data folder, else the local
	/// server on this machine.
	/// </summary>
	public static string EntryMetaUrl {
		get {
			if (entryMetaUrl == null) {
				entryMetaUrl = Environment.GetEnvironmentVariable(EntryMetaUrlVariable);
			}
			if (string.IsNullOrEmpty(entryMetaUrl)) {
				entryMetaUrl = ReadConfigValue("EntryMetaUrl") ?? "http://127.0.0.1:8080";
			}
			return entryMetaUrl;
		}
		set {
			entryMetaUrl = value;
		}
	}

	private static string ReadConfigValue(string key) {
		string path = System.IO.Path.Combine(Application.persistentDataPath, ConfigFilename);
		if (!System.IO.File.Exists(path)) {
			return null;
		}
		foreach (string line in System.IO.File.ReadAllLines(path)) {
			int split = line.IndexOf('=');
			if (split > 0 && line.Substring(0, split).Trim() == key) {
				return line.Substring(split + 1).Trim();
			}
		}
		return null;
	}

	public static string GetEntryMetaUrl() {
		string stage = "Default";
#if UNITY_ANDROID
		stage = "AOS";
#endif
#if UNITY_IPHONE
		stage = "iOS";
#endif
		string url = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Dev_EntryMetaUrl, string.Format("{0}/{1}/EntryP{2}.json", GameConfig.EntryMetaUrl.TrimEnd('/'), stage, Version.Protocol));
		return url;
	}

	public static string GetAssetBundleMetaFilename() {
		return GetAssetBundleMetaFilename(int.Parse(Version.AssetBundle));
	}

	public static string GetAssetBundleMetaFilename(int version) {
		return string.Format("MetaV{0:0000}.json", version);
	}

	public static string GetVersionString() {
		string ver = "P" + Version.Protocol + ".A" + Version.AssetBundle + ".R" + Version.Revision;
		if(!string.IsNullOrEmpty(Version.Tag)) {
			ver += "-" + Version.Tag;
		}
		return ver;
	}

	public static string GetAppStoreVersionString() {
		return Version.GooglePlayStore + "." + Version.Revision;
	}

	public static string GetVersionForBugly() {
		string ver = GetAppStoreVersionString();
		if (!string.IsNullOrEmpty(Version.Tag)) {
			ver += "-" + Version.Tag;
		}
		return ver;
	}

	public static QuavaRix.ClientVersion GetApplicationVersion() {
		QuavaRix.ClientVersion clientVersion = new QuavaRix.ClientVersion {
			Protocol = int.Parse(GameConfig.Version.Protocol),
			AssetBundle = int.Parse(GameConfig.Version.AssetBundle),
			Revision = int.Parse(GameConfig.Version.Revision),
		};
		return clientVersion;
	}

	public static QuavaRix.ClientInfo GetClientInfo() {
		var deviceType = QuavaRix.DeviceType.Unknown;
		switch (SystemInfo.deviceType) {
			case DeviceType.Console:	deviceType = QuavaRix.DeviceType.Console;	break;
			case DeviceType.Desktop:	deviceType = QuavaRix.DeviceType.Desktop;	break;
			case DeviceType.Handheld:	deviceType = QuavaRix.DeviceType.Handheld;	break;
		}

		var internetReachability = QuavaRix.NetworkReachability.NotReachable;
		switch (Application.internetReachability) {
			case NetworkReachability.ReachableViaCarrierDataNetwork:	internetReachability = QuavaRix.NetworkReachability.ReachableViaCarrierDataNetwork;	break;
			case NetworkReachability.ReachableViaLocalAreaNetwork:		internetReachability = QuavaRix.NetworkReachability.ReachableViaLocalAreaNetwork;		break;
		}

		var clientInfo = new QuavaRix.ClientInfo {
			DeviceType = deviceType,
			InternetReachability = internetReachability,
		};
		return clientInfo;
	}


	public static string GetAppStoreUrl() {
		return "https://play.google.com/store/apps/details?id=com.cylarix.townkins";
	}

	public static string GetLanguage() {
		return Locale.Current.Lang;
	}

	public static string GetPlatformLanguage() {
		return Locale.Current.PlatformLanguage;
	}

    public static bool IsSupportedAsyncLoading()
    {
        return GameConfig.Build.UseAssetBundle && GameConfig.CurrentSetting.AsyncLoading;
    }

	public static bool IsSupportedNaverCafe() {
		int dashIndex = SystemInfo.operatingSystem.IndexOf("-");
		if (dashIndex < 0) {
			return false;
		}
		int versionCode = int.Parse(SystemInfo.operatingSystem.Substring(dashIndex + 1, 3));
        return (versionCode >= 16);
	}

	#region Static Class Temples
	public static class Version {
		public static string Protocol				= "2";
		public static string AssetBundle			= "2";
        public static string Revision				= "21";
        public static string Tag					= "JP";
		public static string AndroidBundleVersionCode = "15";
		public static string GooglePlayStore		= "1.1";
		public static string AppleAppStore			= "1.1";
	}
	
	public static class Build {
		public enum AssetBundleSource {
			None,
			WWW,
			StreamingAssets,
			WWW_For_BuiltInAssets,
			StreamingAssets_For_BuiltInAssets,
			Mixed,
			Mixed_Full,
		}
		
		public enum TextureAssetCompression {
			PVRTC,
			ETC1,
			ETC2,
			ATC,
			ASTC,
			DXT,
		}
		
		public const string BundleIDForiOS					= "com.cylarix.townkins";
		public const string BundleIDForAndroid				= "com.cylarix.townkins";
		public const string CylarixHubClientID				= "YOUR_HUB_CLIENT_ID";
		public const string CylarixHubSecretKey				= "YOUR_HUB_SECRET_KEY";
		public const string AppleAppID						= "YOUR_APPLE_APP_ID";
		public const string AppleAppStoreUrl				= "";
		public const string GooglePlayRsaPublicKey			= "YOUR_GOOGLE_PLAY_RSA_PUBLIC_KEY";
		public const string GooglePlayUrl					= "https://play.google.com/store/apps/details?id=com.cylarix.townkins";
		public const string GooglePlayAppId					= "YOUR_GOOGLE_PLAY_APP_ID";
		public const string IgaworksAppKeyForiOS			= "YOUR_IGAWORKS_APP_KEY_IOS";
		public const string IgaworksHashKeyForiOS			= "YOUR_IGAWORKS_HASH_KEY_IOS";
		public const string IgaworksAppKeyForAndroid		= "YOUR_IGAWORKS_APP_KEY_ANDROID";
		public const string IgaworksHashKeyForAndroid		= "YOUR_IGAWORKS_HASH_KEY_ANDROID";
		public const string AppsFlyerDevKey					= "YOUR_APPSFLYER_DEV_KEY";
		public const string AppsFlyerUrlScheme				= "afpockettownasia";
		public const string UnityAdsGameIDForiOS			= "YOUR_UNITY_ADS_GAME_ID_IOS";
		public const string UnityAdsGameIDForAndroid		= "YOUR_UNITY_ADS_GAME_ID_ANDROID";
		public const string UnityPRProjectID				= "YOUR_UNITY_PROJECT_ID";
		public const string BuglyAppIDForiOS				= "YOUR_BUGLY_APP_ID_IOS";
		public const string BuglyAppIDForAndroid			= "YOUR_BUGLY_APP_ID_ANDROID";
		public const string PlugCommunityID					= "YOUR_PLUG_COMMUNITY_ID";	// 팟TV
		public const string PlugConsumerKey					= "YOUR_PLUG_CONSUMER_KEY"; // 팟TV
		public const string HelpshiftAppKey					= "YOUR_HELPSHIFT_APP_KEY";
		public const string HelpshiftDomainName				= "YOUR_HELPSHIFT_DOMAIN";
		public const string HelpshiftAppIDForiOS			= "YOUR_HELPSHIFT_APP_ID_IOS";
		public const string HelpshiftAppIDForAndroid		= "YOUR_HELPSHIFT_APP_ID_ANDROID";
		public const string PrivacyUrl						= "http://publisher.example/jpn/privacy/privacy.aspx";
		public const string TermsUrl						= "http://publisher.example/jpn/privacy/terms.aspx";
		public const string FacebookUrl						= "https://www.facebook.com/pokettown";
		public static AssetBundleSource AssetBundleSrcInEditor = AssetBundleSource.None;
		public const TextureAssetCompression TextureCompression = TextureAssetCompression.ETC1;

		public static bool UseObb {
			get {
				return false;
			}
		}

		public static string UnityAdsID {
			get {
				return Application.platform == RuntimePlatform.IPhonePlayer ? UnityAdsGameIDForiOS : UnityAdsGameIDForAndroid;
			}
		}

		public static AssetBundleSource AssetBundleSrc {
			get {
				return AssetBundleSrcInPlayer;
			}
		}
		
		public static bool UseAssetBundle {
			get {
				return AssetBundleSrc != AssetBundleSource.None;
			}
		}
		
		public static bool UseAssetBundleFromWWW {
			get {
				switch(AssetBundleSrc) {
				case AssetBundleSource.WWW:
				case AssetBundleSource.WWW_For_BuiltInAssets:
					return true;
				default:
					return false;
				}
			}
		}
		
		public static bool UseAssetBundleFromStreamingAssets {
			get {
				switch(AssetBundleSrc) {
				case AssetBundleSource.StreamingAssets:
				case AssetBundleSource.StreamingAssets_For_BuiltInAssets:
					return true;
				default:
					return false;
				}
			}
		}
		
		public static DistributionTarget DistroTarget = DistributionTarget.Production_JP;
		// System: the language saved in the options, else the device's (Locale.Detect); a fixed
		// language here would make the options' language choice do nothing.
		public static Language Locale = Language.System;
		public static bool IgaworksEnabled = true;
		public static QuavaRix.MarketType MarketType = QuavaRix.MarketType.GooglePlayStore;
		public static QuavaRix.Publisher Publisher = QuavaRix.Publisher.Voyage;

		public static bool UseCylarixHub = true;
		public static bool UseTutorial = true;
		public static AssetBundleSource AssetBundleSrcInPlayer = AssetBundleSource.WWW;
	}
	
	public static class CurrentSetting {
		public static QualityLevel Quality		= QualityLevel.High;
		public static bool BackgroundMusic		= true;
		public static bool FXSound				= true;
		public static bool DiaDoubleTouch		= true;
		public static bool ShowPosyRain			= true;
        public static bool OnlyDayTime          = false;
        public static int ScreenResMode			= (int)ScreenResolutionMode.EnergySaving;
		public static int ScreenWidth			= Screen.width;
        public static bool AsyncLoading         = true;

        public static bool KeepAlive            = false;
        public static int HubPushGroupId		= 101;
        public static int StartServerPush		= 50;
		public static int SystemNoti			= 99;
	}

	public static class AssetBundle {
		public const int BuiltInAssetUntilLevel = 5;
		
		public const string MetaFilename = "Meta.json";
		// The file name ending of every bundle named in the meta file.
		public const string AssetBundleExtension = ".unity3d";
		public const string MetaSizeFilename = "MetaSize.csv";
		
		public const float DownloadRetryDelay = 1.0f;
		public const int DownloadRetryCount = 3;
		public const int SocketTimeOutSecond = 10;
		public const int SocketTimeOutRetryCount = 1;
		
		public const int CacheExpirationDelay = 7776000;   // 90 days

		public static bool BuiltInAssetCompressedAsLZ4 = true;
		public const long MemoryIncreaseSizeOnPurgeUnusedAssets = 15 * 1024 * 1024;
	}

	public static class Camera {
		public const float OutdoorRangeYMinUnlocked   = -70f;
		public const float OutdoorRangeYMinLocked   = -35f;
		public const float OutdoorRangeXMaxUnlocked = 60f;
		public const float OutdoorRangeXMaxLocked = 20f;
		public const float TranslationMinDistance   = 25f;
		
		//줌아웃(뷰 스케일 감소) 정책(연관관계 있음, 주의!)
		public const float ZoomOutRateForOutdoorUserInteraction = 1.6f;
		public const float ZoomOutRateForIndoorUserInteraction = 1.5f;
		public const float ZoomOutRateForFarming = 1.4f;
	}

	public enum ScreenResolutionMode {
		Quality,
		EnergySaving,
		Custom,
	}
	#endregion
}
