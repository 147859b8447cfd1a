/*
 * Builds the debug information text: a report in sections for version, entry addresses, session
 * connection, asset bundle loading and account. Each section starts with an orange [FF9900]
 * heading closed by [-], the color markup that NGUI labels read. GetGameInfo fills the first four
 * sections from GameConfig, the local player data and GameManager's live connection, then appends
 * GetAccountInfo's text, so the account section always comes last. Both methods only read shared
 * state.
 */
using UnityEngine;
using System.Text;

public static class GameInfo {
	public static string GetGameInfo() {
		StringBuilder sbInfo = new StringBuilder();
		sbInfo.AppendFormat("[FF9900][Version][-]\n");
		sbInfo.AppendFormat("Version={0}\n", GameConfig.GetVersionString());

		sbInfo.AppendFormat("[FF9900][Entry][-]\n");
		PlayerLocalData localData = ManagerBase<DataManager>.Instance.GetLocal();
		// GetEntryMetaUrl already returns the value stored under Dev_EntryMetaUrl when one exists,
		// so both branches print the same call. Only the marking differs: an override is shown
		// grey and labelled as overridden.
		if(localData.Contains(PlayerLocalData.Key.Dev_EntryMetaUrl)) {
			sbInfo.AppendFormat("[CCCCCC]EntryMetaUrl={0}[-] [FFCC00](Overriden)[-]\n", GameConfig.GetEntryMetaUrl());
		}
		else {
			sbInfo.AppendFormat("EntryMetaUrl={0}\n", GameConfig.GetEntryMetaUrl());
		}
		sbInfo.AppendFormat("CylarixHubUrl={0}\n", GameManager.EntryMeta.CylarixHubUrl);
		sbInfo.AppendFormat("CylarixHubStatUrl={0}\n", GameManager.EntryMeta.CylarixHubStatUrl);
		sbInfo.AppendFormat("EntryUrl={0}\n", GameManager.EntryMeta.EntryUrl);
		sbInfo.AppendFormat("AssetUrl={0}\n", GameManager.EntryMeta.AssetUrl);

		sbInfo.AppendFormat("[FF9900][Session][-]\n");
		sbInfo.AppendFormat("Shard={0}\n", GameManager.Connection.ShardName);
		sbInfo.AppendFormat("DispatchUrl={0}\n", GameManager.Connection.DispatchUrl);
		sbInfo.AppendFormat("DispatchPort={0}\n", GameManager.Connection.DispatchPort);
		sbInfo.AppendFormat("TownUrl={0}\n", GameManager.Connection.TownUrl);
		sbInfo.AppendFormat("TownPort={0}\n", GameManager.Connection.TownPort);
		sbInfo.AppendFormat("ProfileImageUploadUrl={0}\n", GameManager.Connection.ProfileImageUploadUrl);
		sbInfo.AppendFormat("ProfileImageDownloadUrl={0}\n", GameManager.Connection.ProfileImageDownloadUrl);
		sbInfo.AppendFormat("P2pGroupID={0}\n", GameManager.Connection.P2pGroupID);
		// The town ID is printed only while a town is active, both as the raw long and in
		// DataHelper's base-32 form, the same form used for the user ID below.
		if(GameManager.IsTownActive()) {
			long townID			= ManagerBase<DataManager>.Instance.GetTown().ID;
			sbInfo.AppendFormat("TownID={0} ({1})\n", townID, DataHelper.ChangeLongToBase32(townID));
		}
		
		sbInfo.AppendFormat("[FF9900][AssetBundle][-]\n");
		sbInfo.AppendFormat("Source={0}\n", GameConfig.Build.AssetBundleSrc);
		sbInfo.AppendFormat("Type={0}\n", ResourceHelper.GetAssetBundleLoader().CurrentAssetBuildType);
		sbInfo.AppendFormat("MetaFile={0}\n", GameConfig.GetAssetBundleMetaFilename());
		sbInfo.AppendFormat("Url={0}\n", ResourceHelper.GetAssetBundleLoader().CurrentUrl);
		sbInfo.AppendFormat("ABPath={0}\n", ResourceHelper.GetAssetBundleLoader().CurrentABPath);
		
		return sbInfo.ToString() + GetAccountInfo();
	}

	public static string GetAccountInfo() {
		StringBuilder sb = new StringBuilder();
		
		sb.AppendFormat("[FF9900][Account][-]\n");
		sb.AppendFormat("UserID={0} ({1})\n", GameManager.Account.UserID, DataHelper.ChangeLongToBase32(GameManager.Account.UserID));
		sb.AppendFormat("ShardID={0}\n", GameManager.Account.ShardID);
		if (FacebookHelper.IsLoggedIn()) {
			sb.AppendFormat("FacebookID={0}\n", FacebookHelper.GetUserId());
		}
		// The external ID is kept in local data as a base-32 string. It is shown decoded to a long
		// first, then as stored, in grey. The Contains check keeps the line out entirely when no
		// ID was saved.
		if(ManagerBase<DataManager>.Instance.GetLocal().Contains(PlayerLocalData.Key.Dev_ExternalID)) {
			string externalID = ManagerBase<DataManager>.Instance.GetLocal().GetData(PlayerLocalData.Key.Dev_ExternalID, string.Empty);
			sb.AppendFormat("[CCCCCC]ExternalID={0} ({1})[-]\n", DataHelper.ChangeBase32ToLong(externalID), externalID);
		}
		sb.AppendFormat("DeviceCountryCode={0}\n", GameManager.Account.DeviceCountryCode);
		sb.AppendFormat("MccCountryCode={0}\n", GameManager.Account.MccCountryCode);
		sb.AppendFormat("IpCountryCode={0}\n", GameManager.Account.IpCountryCode);
		sb.AppendFormat("DeviceLanguage={0}\n", GameManager.Account.DeviceLanguage);
		
		return sb.ToString();
	}
}
