using QuavaRix;

/// <summary>
/// The road shop advert paper last fetched, kept until it expires; the first fetch in another
/// town is asked once and later expired papers are shown as they are.
/// </summary>
public class AdRoadShopData
{
	public RoadShopAdvertPaper adRoadShopitemsData;
	public bool isFirstRoadShopAdvertPaperReq;

	public void SetAdvertPaper(RoadShopAdvertPaper paper)
	{
		adRoadShopitemsData = paper;
	}

	public bool IsCacheExpired()
	{
		return adRoadShopitemsData == null || adRoadShopitemsData.ExpireAt <= ManagerBase<NetworkManager>.Instance.Now;
	}
}
