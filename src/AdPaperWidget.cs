/*
 * Popup that shows the road shop advert booklet. OnUpdateView either requests fresh data over the
 * network behind a wait panel, or passes cached data to StartAdPaperWidget. StartAdPaperWidget
 * wraps the items, checks whether the video and special-item ads are available, and calls
 * PrepagePages. PrepagePages works out the paper count, rebuilds the AdPageSlot children and
 * starts the UpdateView coroutine, which hands items to the pages and may turn the first page.
 * ReloadView rebuilds without the video ad and reopens the page that was showing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using QuavaRix;
using QuavaRix.Blueprint;

public class AdPaperWidget : PopupBaseType1
{
    public GameObject pageSlotPrefab;
    public List<AdPageSlot> pages = new List<AdPageSlot>();
    public TPageOrganizer pageOrganizer;
    /// <summary>
    /// A dual page is one paper: four slots on the front and four on the back.
    /// </summary>
    public const int slotsPerPage = 4;
    public const int slotsPerDualPage = 8;
    List<AdProductInfo> adProdctInfoList = new List<AdProductInfo>();
    public bool requestLock;

    int totalPaperCount;
    int totalContentPageCount;

    bool videoAdReady;
    bool specialItemAdReady;

    bool started;

    float widgetBeginAt;
    const float AutoTurnDelay = 1.0f;

    protected override void Start()
    {
        base.Start();
        widgetBeginAt = RealTime.time;
        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
    {
        requestLock = false;
        started = false;
        viewTransform.Find("Cover").gameObject.SetActive(true);

        //시간 초과시 교환소 정보 다시 불러옴
        if (ManagerBase<DataManager>.Instance.GetAdRoadShop().IsCacheExpired())
        {
            // A request goes out in the player's own town, or while the first-request flag is
            // unset. The flag is then set, so later expiries outside the town reuse the cached
            // data.
            if (ManagerBase<DataManager>.Instance.IsInMyTown() || !ManagerBase<DataManager>.Instance.GetAdRoadShop().isFirstRoadShopAdvertPaperReq)
            {
                ManagerBase<DataManager>.Instance.GetAdRoadShop().isFirstRoadShopAdvertPaperReq = true;
                viewTransform.Find("WaitPanel").GetComponent<TWaitPanel>().Play();
                NetworkHelper.SendRoadShopAdvertPaper();
            }
            else
            {
                StartAdPaperWidget(ManagerBase<DataManager>.Instance.GetAdRoadShop().adRoadShopitemsData);
            }
        }
        else
        {
            StartAdPaperWidget(ManagerBase<DataManager>.Instance.GetAdRoadShop().adRoadShopitemsData);
        }
    }

    public void StartAdPaperWidget(RoadShopAdvertPaper adRoadShopData)
    {
        // Guards against building the pages twice, for example from both the cached path and the
        // network reply; OnUpdateView and ReloadView clear it.
        if (started)
            return;

        started = true;
        viewTransform.Find("WaitPanel").GetComponent<TWaitPanel>().Stop();

        adProdctInfoList.Clear();
        if (adRoadShopData != null && adRoadShopData.ItemList != null)
        {
            foreach (var item in adRoadShopData.ItemList)
            {
                adProdctInfoList.Add(new AdProductInfo() { adProduct = item });
            }
        }

        videoAdReady = GameManager.Tools.ads.IsReadyRoadShopAd();
        specialItemAdReady = ManagerBase<DataManager>.Instance.GetMyAvatar().IsExistSpecialItemAdPaper();

        PrepagePages(true);

        viewTransform.Find("Cover").gameObject.SetActive(false);
    }

    void PrepagePages(bool autoTurn)
    {
        var constantCount = BlueprintStorage.Instance.GetConstantInt(ConstantType.RoadShopAdvertPaperItemCount);
        
        //Count
        int itemCount = Mathf.Min(adProdctInfoList.Count, constantCount);
        // A ready video ad takes two slots. For example, 5 items with a video ad give 7 content
        // slots, (7+3)/4 = 2 content pages and (2+1)/2+1 = 2 papers, including the cover paper.
        int contentItemCount = itemCount + (videoAdReady ? 2 : 0);
        totalContentPageCount = (contentItemCount + slotsPerPage - 1) / slotsPerPage;
        totalPaperCount = (totalContentPageCount + 1) / 2 + 1; // +1 표지.
        //컨텐츠가 없고 특별한 아이템이 있으면 페이지를 추가한다.  
        if (totalContentPageCount == 0 && specialItemAdReady)
            ++totalPaperCount;

        pages.Clear();
        Transform pagesTansform = transform.Find("Child/Pages");
        //모든 자식 제거
        foreach (Transform child in pagesTansform)
        {
            Destroy(child.gameObject);
        }
        // Destroy only takes effect at the end of the frame, so detaching removes the old pages
        // from this transform before the new ones are added.
        pagesTansform.DetachChildren();

        //페이지 생성, 각 페이지에 필요한 데이터 입력.
        for (int i = 0; i < totalPaperCount; ++i)
        {
            var page = NGUITools.AddChild(pagesTansform.gameObject, pageSlotPrefab);
            page.name = i.ToString("D2");
            var pageSlot = page.GetComponent<AdPageSlot>();
            // Only paper 0 gets the video ad, and only the last paper gets the special ad.
            pageSlot.Init(i, totalPaperCount, totalContentPageCount, i == 0 && videoAdReady, i == totalPaperCount - 1 && specialItemAdReady);
            pages.Add(pageSlot);
        }

        pageOrganizer.ResetPageDepth();

        StartCoroutine(UpdateView(autoTurn, itemCount));
    }

    IEnumerator UpdateView(bool autoTurn, int itemCount)
    {
        // With a video ad, starting at -2 leaves paper 0's back slots 4 and 5 unassigned for it,
        // and paper 0's front (the cover) gets nothing. With 5 items, paper 0 gets items 0-1 in
        // slots 6-7 and paper 1 gets items 2-4 in slots 0-2.
        int index = 0;
        if (videoAdReady)
            index = -2;

        for (int i = 0; i < pages.Count; ++i)
        {
            var page = pages[i];

            //set adSlot data
            for (int j = 0; j < slotsPerDualPage; ++j)
            {
                if (i == 0 && j < slotsPerPage)
                    continue;
                if (index >= itemCount)
                    break;
                if (index >= 0)
                    page.adList[j] = adProdctInfoList[index];
                ++index;
            }

            page.UpdateView();
        }

        //자동 턴
        if (autoTurn)
        {
            // Delays the turn so it happens at least AutoTurnDelay seconds after Start.
            float sinceWidgetBegin = RealTime.time - widgetBeginAt;
            if (sinceWidgetBegin < AutoTurnDelay)
                yield return new WaitForSeconds(AutoTurnDelay - sinceWidgetBegin);
            pageOrganizer.TurnNextPage();
        }
    }

    public void ReloadView()
    {
        started = false;
        // Rebuilds without the two video ad slots, which is what OnClickPlayAd relies on.
        videoAdReady = false;

        // Saved so the rebuilt booklet reopens at the same page.
        int pageIndex = pageOrganizer.GetTopFrontPageIndex();
        pageOrganizer.Clear();
        PrepagePages(false);
        pageOrganizer.OpenPage(pageIndex);
    }

    public void OnClickClose()
    {
        if (!IsExpanded())
            return;
        ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }

    void OnNavigateBack()
    {
        OnClickClose();
    }

    public void OnClickCover()
    {

    }
}
