/*
 * Runs three rewarded video placements, board order, road shop and letter, through the Unity Ads
 * SDK. CacheBlueprint fills the per-placement advert records from the blueprint table and must run
 * before the readiness checks and result handlers, which read their IDs. Each placement follows
 * the same cycle: a readiness check, a Show call with a result callback, and start and result logs
 * tied by a per-placement sequence ID. Results are reported to the server as a reward collection
 * or an abandonment.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using QuavaRix.Blueprint;

public class UnityAds : MonoBehaviour
{
	private const string placementBoardOrderID = "boardOrderZone";
	private const string placementRoadShopID = "roadShopZone";
	private const string placementLetterID = "letterZone";

	public QuavaRix.Blueprint.Advert boardOrderAdvertRef = null;
	public QuavaRix.Blueprint.Advert roadShopAdvertRef = null;
	public QuavaRix.Blueprint.Advert letterAdvertRef = null;
	/// <summary>
	/// Holds the sequence ID of the latest Show for each placement; the result callback logs with
	/// whichever ID is stored when it fires.
	/// </summary>
	private long boardOrderSeqID = 0;
	private long roadShopSeqID = 0;
	private long letterSeqID = 0;
	/// <summary>
	/// As an instance field this starts false for each new component, so every instance's Awake
	/// runs the initialisation block.
	/// </summary>
	private bool initialized = false;

	void Awake()
	{
		if (!initialized)
		{
			LCon.Log("[UnityAds] Intialize...");		
			// An empty ad ID skips SDK initialisation here, but this instance is still marked as
			// initialised.
			if (!string.IsNullOrEmpty(GameConfig.Build.UnityAdsID))
			{
				Advertisement.Initialize(GameConfig.Build.UnityAdsID);
			}
			else
			{
				LCon.Log("[UnityAds] Empty config");
			}
			initialized = true;
		}
	}
	
	public void CacheBlueprint()
	{
		// When several records share a type, the last one enumerated is kept; a type with no
		// record leaves its field null.
		foreach (var kv in BlueprintStorage.Instance.Tables.Advert.Records)
		{
			if (kv.Value.Type == QuavaRix.Blueprint.AdvertType.BoardOrder)
			{
				boardOrderAdvertRef = kv.Value;
			}
			else if (kv.Value.Type == QuavaRix.Blueprint.AdvertType.RoadShop)
			{
				roadShopAdvertRef = kv.Value;
			}
			else if (kv.Value.Type == QuavaRix.Blueprint.AdvertType.Letter)
			{
				letterAdvertRef = kv.Value;
			}
		}
	}
	
	public bool IsReadyBoardOrderAd()
	{
		// Ready requires an initialised SDK, a ready placement, and an avatar level at least the
		// permit level for this action. A LastAdverts entry for this advert then blocks play until
		// its WillAdvertRewardAt time, compared with network time, while no entry at all means
		// ready.
		if (Advertisement.isInitialized && 
			Advertisement.IsReady(placementBoardOrderID) && 
			ManagerBase<DataManager>.Instance.GetMyAvatar().Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.AdBoardOrder))
		{
			QuavaRix.Advert advert = ManagerBase<DataManager>.Instance.GetMyAvatar().LastAdverts.Find(obj => obj.AdvertRef == boardOrderAdvertRef.ID);
			if (advert != null)
				return advert.WillAdvertRewardAt <= ManagerBase<NetworkManager>.Instance.Now;
			else
				return true;
		}
		
		return false;
	}	

	public void PlayBoardOrderAd()
	{
		ShowOptions options = new ShowOptions();
		options.gamerSid = GameManager.Account.UserID.ToString();
		options.resultCallback = OnBoardOrderAdResult;
		// gamerSid passes the account user ID to the SDK, and the result callback later logs under
		// the sequence ID stored below.
		Advertisement.Show(placementBoardOrderID, options);
		
		boardOrderSeqID = ManagerBase<EventLogManager>.Instance.NewSeqID();
		LogStart(boardOrderSeqID);
	}
	
	private void OnBoardOrderAdResult(ShowResult result)
	{
		LogResult(boardOrderSeqID, result);
		
		// advertRefId stays 0 for any result not listed in the switch, which skips the local
		// update below.
		int advertRefId = 0;
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("Video completed");
			advertRefId = boardOrderAdvertRef.ID;
			//주문서 광고보고 리워드 받기
			NetworkHelper.SendAdvertRewardCollect(boardOrderAdvertRef.ID);
			break;
		case ShowResult.Skipped:
			Debug.LogWarning ("Video was skipped");
			advertRefId = boardOrderAdvertRef.ID;
			//광고 시청 취소 안에 종료
			NetworkHelper.SendAdvertAbandon(boardOrderAdvertRef.ID);
			break;
		case ShowResult.Failed:
			Debug.LogError ("Video failed to show");
			advertRefId = boardOrderAdvertRef.ID;
			NetworkHelper.SendAdvertAbandon(boardOrderAdvertRef.ID);
			break;
		}
		
		var list = ManagerBase<DataManager>.Instance.GetMyAvatar().LastAdverts;
		var advert = list.Find(obj => obj.AdvertRef == advertRefId);
		
		// Setting the entry's time to the current network time lets IsReadyBoardOrderAd's time
		// check pass until other code changes the value.
		if (advertRefId > 0 && advert != null)
		{
			advert.WillAdvertRewardAt = ManagerBase<NetworkManager>.Instance.Now;
		}
	}
	
	public bool IsReadyRoadShopAd()
	{
		if (Advertisement.isInitialized && 
			Advertisement.IsReady(placementRoadShopID) && 
			ManagerBase<DataManager>.Instance.GetMyAvatar().Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.AdRoadShop))
		{
			QuavaRix.Advert advert = ManagerBase<DataManager>.Instance.GetMyAvatar().LastAdverts.Find(obj => obj.AdvertRef == roadShopAdvertRef.ID);
			if (advert != null)
				return advert.WillAdvertRewardAt <= ManagerBase<NetworkManager>.Instance.Now;
			else
				return true;
		}
		
		return false;
	}	

	public void PlayRoadShopAd()
	{
		ShowOptions options = new ShowOptions();
		options.gamerSid = GameManager.Account.UserID.ToString();
		options.resultCallback = OnRoadShopAdResult;
		Advertisement.Show(placementRoadShopID, options);
		
		roadShopSeqID = ManagerBase<EventLogManager>.Instance.NewSeqID();
		LogStart(roadShopSeqID);
	}
	
	private void OnRoadShopAdResult(ShowResult result)
	{
		LogResult(roadShopSeqID, result);
		
		// Unlike the board order handler, this one changes no local LastAdverts entry, so
		// readiness depends on the values the entry already holds.
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("Video completed");
			//길거리 상점 광고보고 머스 보상 받기
			NetworkHelper.SendAdvertRewardCollect(roadShopAdvertRef.ID);
			break;
		case ShowResult.Skipped:
			Debug.LogWarning ("Video was skipped");
			//광고 시청 취소 안에 종료
			NetworkHelper.SendAdvertAbandon(roadShopAdvertRef.ID);
			break;
		case ShowResult.Failed:
			Debug.LogError ("Video failed to show");
			//광고 시청 취소 안에 종료
			NetworkHelper.SendAdvertAbandon(roadShopAdvertRef.ID);
			break;
		}
	}
	
	public bool IsReadyLetterAd()
	{
		if (Advertisement.isInitialized &&
			Advertisement.IsReady(placementLetterID) && 
			(ManagerBase<DataManager>.Instance.GetMyAvatar().Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.AdLetter)) )
		{
			QuavaRix.Advert advert = ManagerBase<DataManager>.Instance.GetMyAvatar().LastAdverts.Find(obj => obj.AdvertRef == letterAdvertRef.ID);
			if (advert != null)
				return advert.WillAdvertRewardAt <= ManagerBase<NetworkManager>.Instance.Now;
			else
				return true;
		}
		
		return false;
	}	

	public void PlayLetterAd()
	{
		ShowOptions options = new ShowOptions();
		options.gamerSid = GameManager.Account.UserID.ToString();
		options.resultCallback = OnLetterAdResult;
		Advertisement.Show(placementLetterID, options);
		
		letterSeqID = ManagerBase<EventLogManager>.Instance.NewSeqID();
		LogStart(letterSeqID);
	}
	
	private void OnLetterAdResult(ShowResult result)
	{
		LogResult(letterSeqID, result);
		
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("Video completed");
			//일반 메일 광고보고 아이템 보상
			NetworkHelper.SendAdvertRewardCollect(letterAdvertRef.ID);					
			break;
		case ShowResult.Skipped:
			Debug.LogWarning ("Video was skipped");
			//광고 시청 취소 안에 종료
			NetworkHelper.SendAdvertAbandon(letterAdvertRef.ID);
			break;
		case ShowResult.Failed:
			Debug.LogError ("Video failed to show");
			//광고 시청 취소 안에 종료
			NetworkHelper.SendAdvertAbandon(letterAdvertRef.ID);
			break;
		}
	}
	
	/// <summary>
	/// Both log helpers send the sequence ID as a string so that a start event can be paired with
	/// its result; the result name is sent in lower case, so Finished becomes finished.
	/// </summary>
	private void LogStart(long seqID)
	{
		CylarixHubPlugin.UserLog(
			"unityads.start", string.Empty, seqID.ToString(), string.Empty);
	}
	
	private void LogResult(long seqID, ShowResult result)
	{
		CylarixHubPlugin.UserLog(
			"unityads.result", result.ToString().ToLower(), seqID.ToString(), string.Empty);
	}
}
