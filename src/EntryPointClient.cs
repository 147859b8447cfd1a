/*
 * Asks the entry server, over one HTTP POST, which dispatch server and image servers this client
 * should use. RequestEntryServer is a coroutine: it builds and serializes the entry request and
 * sends it, then ResponseEntryServer parses the reply into the shared GameManager connection and
 * account state. The outcome is stored in result rather than returned, so callers should read
 * GetResult only after the coroutine has finished. The result is reset to Success at the start of
 * each request.
 */
using System;
using System.IO;
using System.Collections;

using UnityEngine;
using UnityEngine.Networking;
using QuavaRix;
using Core.Utility;

public class EntryPointClient
{
	/// <summary>
	/// Hash id of the request type, sent in the X-MessageId header; the response check uses its own
	/// local variable of the same name, so this field keeps the request's id.
	/// </summary>
	private	int				msgid;
	private Type			msgtype;
	private SystemResult	result = SystemResult.Success;

	public EntryPointClient()
	{
	}

	public SystemResult GetResult()
	{
		return result;
	}

	public IEnumerator RequestEntryServer(string url, long townID)
	{
		result = SystemResult.Success;

		ConnectionMode mode = ConnectionMode.Unknown;

		// A LoginCount of zero marks the call as GameStart; any later call reports ConnectionLoss.
		if (GameManager.Account.LoginCount == 0)
		{
			mode = ConnectionMode.GameStart;
		}
		else
		{
			mode = ConnectionMode.ConnectionLoss;
		}

		QuavaRix.ESEntryPointReq req = new QuavaRix.ESEntryPointReq
																{
																	Version					= GameConfig.GetApplicationVersion(),
																	MarketType				= GameConfig.Build.MarketType,
																	Info					= GameConfig.GetClientInfo(),
																	ConnectionMode			= mode,
																	AvatarId				= GameManager.Account.UserID,
																	DeviceCountryCode		= GameManager.Account.DeviceCountryCode,
																	MccCountryCode			= GameManager.Account.MccCountryCode,
																	IpCountryCode			= GameManager.Account.IpCountryCode,
																	DeviceLangCode			= GameManager.Account.DeviceLanguage,
																	GlobalSessionKey		= GameManager.Connection.GlobalSessionKey,
																	TownId					= townID,
																	Publisher				= GameConfig.Build.Publisher,
																};

		// The message kind travels as this hash of the request type's full name in the X-MessageId
		// header, and the reply's kind is checked the same way.
		msgid = MessageHash.ToId(req.GetType());

		Core.Utility.ISerializer serializer = ProtocolSerializerFactory.Create();
		MemoryStream strm = new MemoryStream();
		serializer.Serialize(strm, req);

		LCon.Log("EntryServer Url={0} TownID={1}", url, townID);
		UnityWebRequest www				= new UnityWebRequest(url);
		www.method						= UnityWebRequest.kHttpVerbPOST;
		www.SetRequestHeader("X-MessageId", msgid.ToString());
		www.SetRequestHeader("Accept", "application/x-thrift");

		DownloadHandlerBuffer downloadHandler	= new DownloadHandlerBuffer();
		www.downloadHandler				= downloadHandler;
		UploadHandlerRaw uploadHandler	= new UploadHandlerRaw(strm.ToArray());
		www.uploadHandler				= uploadHandler;

		// Suspends until the request completes or fails; the response is then handled
		// synchronously before the coroutine ends.
		yield return www.SendWebRequest();

		ResponseEntryServer(www, downloadHandler);
		yield break;
	}

	private void ResponseEntryServer(UnityWebRequest www, DownloadHandlerBuffer downloadHandler)
	{
		// Cleared up front so that it is true only when this response assigns a different user id.
		GameManager.Account.NewShardID = false;

		// Only transport failures stop here, recording the response code and error text; a reply
		// with an HTTP error status goes on to the header check.
		if (www.isNetworkError == true)
		{
			result = new SystemResultWithMessage(SystemResultCode.EntryPoint_HttpFailed, string.Format("{0} {1}", www.responseCode, www.error));
			return;
		}

		try
		{
			var xmsgid = www.GetResponseHeader("X-MessageId");
			int msgid = 0;
			// The reply must carry the ESEntryPointAck hash in X-MessageId; a missing or
			// non-numeric header, or any other id, gives the Illegal Entrypoint Response result.
			if (int.TryParse(xmsgid, out msgid) == true &&
				msgid == MessageHash.ToId(typeof(QuavaRix.ESEntryPointAck)) )
			{
				ISerializer serializer = ProtocolSerializerFactory.Create();
				QuavaRix.ESEntryPointAck entryAck	= serializer.Deserialize<QuavaRix.ESEntryPointAck>(new MemoryStream(www.downloadHandler.data));
				if (entryAck != null && entryAck != null)
				{
					var po = entryAck;
					if (po.Result == QuavaRix.ESEntryPointResult.Success)
					{
						var ip = po.DispatchServerIp;
						var port = po.DispatchServerPort;
						var newAvatarID = po.AvatarId;
						var oldAvatarID = GameManager.Account.UserID;

						GameManager.Connection.DispatchUrl = ip;

						GameManager.Connection.DispatchPort = port;
						GameManager.Connection.GlobalSessionKey = po.GlobalSessionKey;
						// The reply's AvatarId replaces the stored UserID, and a change sets
						// NewShardID and refreshes the support user info.
						GameManager.Account.UserID = newAvatarID;

						if (oldAvatarID != newAvatarID)
						{
							GameManager.Account.NewShardID = true;
							HelpshiftAdapter.UpdateUserInfo();
						}


						TLNet_ServerAddr addr = new TLNet_ServerAddr(ip, port);
						ManagerBase<NetworkManager>.Instance.SetDispatchServerAddress(addr);

						GameManager.Connection.ProfileImageUploadUrl = po.ImageServerUrl;
						GameManager.Connection.ProfileImageDownloadUrl = po.ImageDownloadUrl;
						// Trailing slashes are trimmed before the path is added, so a base of
						// "host/" or "host" both become "host/ProfileImage"; both uploaders share
						// that endpoint.
						GameManager.Tools.profileUploader.apiUrl = po.ImageServerUrl.TrimEnd('/') + "/ProfileImage";
						GameManager.Tools.profileHQUploader.apiUrl = po.ImageServerUrl.TrimEnd('/') + "/ProfileImage";

						GameManager.Tools.profileDownloadUrl = po.ImageDownloadUrl.TrimEnd('/');

						LCon.Log(" | DispatchUrl: {0}:{1}", ip, port);
						LCon.Log(" | ImageServerUrl: {0}", po.ImageServerUrl);
						LCon.Log(" | ImageDownloadUrl: {0}", po.ImageDownloadUrl);

						// maintenance
						ManagerBase<DataManager>.Instance.SetMaintenance(po.Maintenance);
						// SetMaintenance above runs even when the value is null; the maintenance
						// job is pushed only when a value is present.
						if (po.Maintenance != null)
						{
							JobHelper.Push(Jobs.ApplyMaintenanceEntryServer(po.Maintenance));
						}
					}
					else
						switch (po.Result)
						{
							// Each non-success result maps to its EntryPoint code; a result not
							// listed here leaves result at Success.
							case QuavaRix.ESEntryPointResult.UnderMaintenance:				result = new SystemResult(SystemResultCode.EntryPoint_UnderMaintenance);			break;
							case QuavaRix.ESEntryPointResult.BadClientVersion:				result = new SystemResult(SystemResultCode.EntryPoint_BadClientVer);				break;
							case QuavaRix.ESEntryPointResult.CannotFindServer:				result = new SystemResult(SystemResultCode.EntryPoint_CannotFindServer);			break;
							case QuavaRix.ESEntryPointResult.BadAssetBundleVersion:		result = new SystemResult(SystemResultCode.EntryPoint_BadAssetBundleVersion);		break;
							case QuavaRix.ESEntryPointResult.BadProtocolVersion:			result = new SystemResult(SystemResultCode.EntryPoint_BadProtocolVersion);			break;
							case QuavaRix.ESEntryPointResult.BadRevision:					result = new SystemResult(SystemResultCode.EntryPoint_BadRevision);					break;
							case QuavaRix.ESEntryPointResult.BadMarketType:				result = new SystemResult(SystemResultCode.EntryPoint_BadMarketType);				break;
							case QuavaRix.ESEntryPointResult.BadClientInfo:				result = new SystemResult(SystemResultCode.EntryPoint_BadClientInfo);				break;
							case QuavaRix.ESEntryPointResult.BadAvatarId:					result = new SystemResult(SystemResultCode.EntryPoint_BadAvatarId);					break;
							case QuavaRix.ESEntryPointResult.BadDeviceCountryCode:			result = new SystemResult(SystemResultCode.EntryPoint_BadDeviceCountryCode);		break;
							case QuavaRix.ESEntryPointResult.BadMccCountryCode:			result = new SystemResult(SystemResultCode.EntryPoint_BadMccCountryCode);			break;
							case QuavaRix.ESEntryPointResult.BadIpCountryCode:				result = new SystemResult(SystemResultCode.EntryPoint_BadIpCountryCode);			break;
							case QuavaRix.ESEntryPointResult.BadDeviceLangCode:			result = new SystemResult(SystemResultCode.EntryPoint_BadDeviceLangCode);			break;
							case QuavaRix.ESEntryPointResult.DuplicatedSession:			result = new SystemResult(SystemResultCode.EntryPoint_DuplicatedSession);			break;
							case QuavaRix.ESEntryPointResult.BadTownId:					result = new SystemResult(SystemResultCode.EntryPoint_BadTownId);					break;
							case QuavaRix.ESEntryPointResult.BadShardRule:					result = new SystemResult(SystemResultCode.EntryPoint_BadShardRule);				break;
						}
				}
			}
			else
			{
				result = new SystemResultWithMessage(SystemResultCode.EntryPoint_Exception, "Illegal Entrypoint Response");
			}
		}
		catch (System.Exception ex)
		{
			// Any exception while parsing the header, deserializing or applying the reply, such as
			// from a null image URL, ends here; settings applied before the exception stay
			// applied.
			result = new SystemResultWithException(SystemResultCode.EntryPoint_Exception, ex);
		}
	}
}
