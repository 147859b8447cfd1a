/// <summary>
/// What became of a step of the start-up and connection flow; Success is 0, as the platform
/// hub's success code is.
/// </summary>
public enum SystemResultCode
{
	Success = 0,

	/// <summary>
	/// Members after Success take the numbers 1, 2, 3 and so on in declaration order. Adding or
	/// moving a member therefore renumbers every member after it, and anything that keeps or
	/// compares the numbers rather than the names would see them shift.
	/// </summary>
	Network_ConnectionFailed,
	Network_Disconnected,

	Meta_HttpFailed,
	Meta_FileNotFound,
	Meta_Exception,
	EntryMeta_Failed,

	AssetBundle_HttpFailed,
	AssetBundle_FileNotFound,
	AssetBundle_Exception,

	EntryPoint_HttpFailed,
	EntryPoint_Exception,
	EntryPoint_UnderMaintenance,
	EntryPoint_DuplicatedSession,
	EntryPoint_CannotFindServer,
	EntryPoint_BadTownId,
	EntryPoint_BadShardRule,
	EntryPoint_BadRevision,
	EntryPoint_BadProtocolVersion,
	EntryPoint_BadMccCountryCode,
	EntryPoint_BadMarketType,
	EntryPoint_BadIpCountryCode,
	EntryPoint_BadDeviceLangCode,
	EntryPoint_BadDeviceCountryCode,
	EntryPoint_BadClientVer,
	EntryPoint_BadClientInfo,
	EntryPoint_BadAvatarId,
	EntryPoint_BadAssetBundleVersion,

	Data_PreloadException,

	CylarixHub_InitFailed,
	CylarixHub_LoginFailed,
	CylarixHub_Login_BlockedSignIn,
	CylarixHub_Login_BlockedLogin,
	CylarixHub_Login_UnsupportedDevice,
	CylarixHub_TesterCodeFailed,
	CylarixHub_GetCountryInfoFailed,
	CylarixHub_SetShardInfoFailed,
	CylarixHub_ClientVersionMessage,
	CylarixHub_LoginPopupMessage,
	CylarixHub_External_Failed,

	/// <summary>
	/// This is the last member, so a member added after it leaves every earlier number unchanged.
	/// </summary>
	AppleAppStore_PurchaseProductItemFailed,
}
