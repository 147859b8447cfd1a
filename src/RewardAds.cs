/*
 * Forwards ad readiness checks, playback and blueprint caching to a UnityAds component, and
 * exposes that component's cached advert records. Awake must run before any other member is used,
 * because every member goes through the component it finds.
 */
using UnityEngine;
using QuavaRix.Blueprint;

public class RewardAds : MonoBehaviour
{
	private UnityAds unityAds;	
	
	public QuavaRix.Blueprint.Advert boardOrderAdvertRef { get { return unityAds.boardOrderAdvertRef; } }
	public QuavaRix.Blueprint.Advert roadShopAdvertRef { get { return unityAds.roadShopAdvertRef; } }
	public QuavaRix.Blueprint.Advert letterAdvertRef { get { return unityAds.letterAdvertRef; } }

	void Awake()
	{
		// GetComponentInChildren also searches this object itself, and the first match found is
		// used.
		unityAds = GetComponentInChildren<UnityAds>();
	}

	public void CacheBlueprint()
	{
		unityAds.CacheBlueprint();
	}

	public bool IsReadyBoardOrderAd()
	{
		return unityAds.IsReadyBoardOrderAd ();
	}
	
	public bool IsReadyRoadShopAd()
	{
		return unityAds.IsReadyRoadShopAd ();
	}
	
	public bool IsReadyLetterAd()
	{
		return unityAds.IsReadyLetterAd ();
	}

	/// <summary>
	/// 주문서 광고 플레이
	/// </summary>
	public void PlayBoardOrderAd()
	{		
		unityAds.PlayBoardOrderAd ();
		//Unity광고
	}

	/// <summary>
	/// 길거리 상점 광고 플레이
	/// </summary>
	public void PlayRoadShopAd()
	{			
		unityAds.PlayRoadShopAd ();
		//Unity광고
	}

	/// <summary>
	/// ┣∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞╋━━━━━━
	/// ┣ 일반 메일 광고 플레이
	/// ┣∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞∞╋━━━━━━
	/// </summary>
	public void PlayLetterAd()
	{
		unityAds.PlayLetterAd ();
		//Unity광고
	}
}
