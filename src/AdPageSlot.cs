/*
 * Builds one two-sided paper of the advert booklet. AdPaperWidget creates it, calls Init once with
 * the paper index and counts, fills adList, then calls UpdateView. Init creates the front and back
 * item slots, shows the cover or the page numbers, moves the back grid down when a video ad takes
 * back cells, and chooses which side holds the special-item ad. ShowSpecialAd fills that ad from
 * the avatar's event and sale data and starts a countdown, and OnClickBuySpecialItem buys the slot
 * it stored. OnClickPlayAd plays a rewarded video and has the parent widget rebuild the booklet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;
using Core;

/// <summary>
/// Holds one advert item for a slot; adList entries that stay null are passed to the item slot as
/// null.
/// </summary>
public class AdProductInfo
{
    public RoadShopAdvertPaperItem adProduct;
}

public class AdPageSlot : MonoBehaviour
{
    public GameObject adSlotPrefab;
    public GameObject frontSlot;
    public GameObject backSlot;
    public Transform front;
    public Transform back;

    /// <summary>
    /// Init appends front cells first, then back cells, so indices 0-3 are the front page and 4-7
    /// the back, matching adList positions.
    /// </summary>
    List<GameObject> slots = new List<GameObject>();
    bool isFirstPage;
    bool isLastPage;
    /// <summary>
    /// Set by Init; when true, UpdateView keeps the back page's Empty placeholder hidden even with
    /// no items.
    /// </summary>
    bool showVideoAd;
    /// <summary>
    /// Stop signal for CheckExpireTime, set by ShowSpecialAd before it restarts the countdown.
    /// </summary>
    bool isResetExpiredTime;

    /// <summary>
    /// One entry per slot across both sides (slotsPerDualPage), assigned by AdPaperWidget before
    /// UpdateView.
    /// </summary>
    public List<AdProductInfo> adList;

    /// <summary>
    /// The SpecialAd node (front or back) that the latest ShowSpecialAd call filled;
    /// CheckExpireTime hides its RemainTime node.
    /// </summary>
    private Transform transSpecialEvent;
    private SpecialItemEvent specialItemEvent;
    private SpecialItemEventSlot specialItemSlot;
    /// <summary>
    /// Rest height of the back grid, taken before any Init so the video-ad offset is always
    /// measured from the same base and does not add up.
    /// </summary>
    private float backSlotY;

    void Awake()
    {
        backSlotY = backSlot.transform.localPosition.y;

        // Filled with nulls so UpdateView can index every slot even when the widget assigns only
        // some of them.
        adList = new List<AdProductInfo>();
        for (int i = 0; i < AdPaperWidget.slotsPerDualPage; ++i)
            adList.Add(null);
    }

    public void Init(int page, int totalPage, int totalContentPage, bool showVideoAd, bool showSpecialAd)
    {
        isFirstPage = page == 0;
        isLastPage = page == totalPage - 1;

        this.showVideoAd = showVideoAd;

        front.Find("Frame").gameObject.SetActive(!isFirstPage);
        front.Find("Cover").gameObject.SetActive(isFirstPage);

        for (int i = 0; i < AdPaperWidget.slotsPerPage; ++i)
            slots.Add(NGUITools.AddChild(frontSlot, adSlotPrefab));
        
        for (int i = 0; i < AdPaperWidget.slotsPerPage; ++i)
            slots.Add(NGUITools.AddChild(backSlot, adSlotPrefab));

        for (int i = 0; i < slots.Count; ++i)
            slots[i].name = i.ToString("D2");

        frontSlot.GetComponent<UIGrid>().Reposition();
        backSlot.GetComponent<UIGrid>().Reposition();
        
        if (showVideoAd)
        {
            UIGrid uigrid = backSlot.GetComponent<UIGrid>();
            // With a video ad the back grid drops by one cell height to leave room for the VideoAd
            // panel; AdPaperWidget leaves adList 4 and 5 unassigned in that case.
            backSlot.transform.localPosition = new Vector3(backSlot.transform.localPosition.x, backSlotY - uigrid.cellHeight, backSlot.transform.localPosition.z);
        }
        else
        {
            backSlot.transform.localPosition = new Vector3(backSlot.transform.localPosition.x, backSlotY, backSlot.transform.localPosition.z);
        }

        // Each paper carries two content pages: the front shows page 2*page and the back 2*page+1,
        // so paper 0's back is page 1 and its front is the cover.
        int currentContentPage = page * 2;

        front.Find("SpecialAd").gameObject.SetActive(false);
        back.Find("SpecialAd").gameObject.SetActive(false);

        // A side without a page number (the cover, or past the last content page) is where the
        // special ad goes. For example, with 2 content pages, paper 1's front shows "- 2 / 2 -"
        // and its back, page 3, is free.
        if (isFirstPage || currentContentPage > totalContentPage)
        {
            front.Find("PageNo").gameObject.SetActive(false);
            transSpecialEvent = front.Find("SpecialAd");
            ShowSpecialAd(showSpecialAd);
        }
        else
        {
            front.Find("PageNo").gameObject.SetActive(true);
            front.Find("PageNo").GetComponent<UILabel>().text = string.Format("- {0} / {1} -", currentContentPage.ToString(), totalContentPage.ToString());
        }

        // When both sides are free, ShowSpecialAd runs twice and transSpecialEvent ends up holding
        // the back node.
        if (totalPage == 0 || (currentContentPage + 1) > totalContentPage)
        {
            back.transform.Find("PageNo").gameObject.SetActive(false);
            transSpecialEvent = back.Find("SpecialAd");
            ShowSpecialAd(showSpecialAd);
        }
        else
        {
            back.transform.Find("PageNo").gameObject.SetActive(true);
            back.transform.Find("PageNo").GetComponent<UILabel>().text = string.Format("- {0} / {1} -", (currentContentPage + 1).ToString(), totalContentPage.ToString());
        }

        back.Find("VideoAd").gameObject.SetActive(showVideoAd);

        // On the last paper, page turning is disabled unless the special ad is shown and sits only
        // on the back.
        if (isLastPage)
        {
            if (showSpecialAd)
            {
                if (front.Find("SpecialAd").gameObject.activeSelf)
                {
                    GetComponent<TPageView>().DisablePageTurn();
                }
            }
            else
            {
                GetComponent<TPageView>().DisablePageTurn();
            }
        }

        // Shows the crystal reward set for the road shop advert in the video ad panel.
        if (showVideoAd)
            back.Find("VideoAd/Reward/Crystal/Value").GetComponent<UILabel>().text = GameManager.Tools.ads.roadShopAdvertRef.Crystal.ToNumberString();
    }

    /// <summary>
    /// Refreshes the remaining-time label once a second. It stops when ShowSpecialAd sets the stop
    /// flag, or when the network manager's current time passes the end time, in which case it hides
    /// RemainTime.
    /// </summary>
    IEnumerator CheckExpireTime(UILabel label, System.DateTime time)
    {
        // Unity runs a started coroutine up to its first yield at once, so this clears the flag
        // ShowSpecialAd set just before StartCoroutine.
        isResetExpiredTime = false;
        
        while (true)
        {
            label.text = StringUtil.GetStringRemainTime(time, false);
            yield return new WaitForSeconds(1.0f);
            if (isResetExpiredTime)
            {
                yield break;
            }
            if (ManagerBase<NetworkManager>.Instance.Now > time)
            {
                transSpecialEvent.Find("RemainTime").gameObject.SetActive(false);
                yield break;
            }
        }
    }

    void ShowSpecialAd(bool isShow)
    {
        // Init passes true only to the last paper, so the SpecialAd nodes on other papers stay
        // hidden.
        if (!isShow)
            return;

        specialItemEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().GetSpecialAdItem();
        // Only the event's first slot is shown and bought here.
        specialItemSlot = specialItemEvent.SlotList[0];

        List<AvatarSpecialItemEvent> avatarSpecialItemEvent = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarSpecialItemEventList;
        // Count already bought in that slot; stays 0 when the avatar has no record for the event.
        var buyLimitCount = (short)0;
        if (null != avatarSpecialItemEvent)
        {
            AvatarSpecialItemEvent findItemEvent = avatarSpecialItemEvent.Find(a => a.SpecialItemEventRef == specialItemEvent.SpecialItemEventRef);
            if (null != findItemEvent)
            {
                buyLimitCount = findItemEvent.SlotList[0].BuyCount;
            }
        }
        
        // Purchased means the avatar's record for this event has a slot with the same Slot number
        // whose BuyCount has reached PurchaseCount, for example 3 of 3.
        bool isPurchased = null != avatarSpecialItemEvent && avatarSpecialItemEvent.Exists(obj => obj.SpecialItemEventRef == specialItemEvent.SpecialItemEventRef &&
                                                                                              obj.SlotList.Exists(a => a.Slot == specialItemSlot.Slot && a.BuyCount >= specialItemSlot.PurchaseCount));

        UITexture bgTexture = transSpecialEvent.Find("BG").GetComponent<UITexture>();
        // Cleared first so an earlier image does not show while the download runs.
        bgTexture.mainTexture = null;

        // Stops any countdown started by an earlier call on this paper.
        StopAllCoroutines();

        isResetExpiredTime = true;
        if (!isPurchased)
        {
            transSpecialEvent.Find("RemainTime").gameObject.SetActive(true);
            var remainTime = transSpecialEvent.Find("RemainTime/Label").GetComponent<UILabel>();
            StartCoroutine(CheckExpireTime(remainTime, specialItemEvent.EndAt));
        }
        else
        {
            transSpecialEvent.Find("RemainTime").gameObject.SetActive(false);
        }

        // Only a non-null texture is assigned, so a failed download leaves the background empty.
        GameManager.Tools.imageDownloader.Download(specialItemEvent.ImageUrl, GOAction<Texture2D>.New(bgTexture.gameObject)
                                                    .OnLive((tex) =>
                                                    {
                                                        if (tex != null)
                                                            bgTexture.mainTexture = tex;
                                                    }), true);

        string cost = null;
        string costItemName = null;
        SaleItem saleItem = ManagerBase<DataManager>.Instance.GetMyAvatar().PaymentEventList.Find(a => a.Category == SaleItemCategory.SpecialItemEventSlot && a.ID == specialItemSlot.SaleItemRef);
        if (saleItem != null)
        {
            // The first positive price wins, in this order: real payment, coin, heart, crystal. A
            // real payment shows a price string and no icon. The others set costItemName for the
            // icon. With no matching sale item, cost stays null.
            if (saleItem.Payment > 0)
            {
                cost = ManagerBase<DataManager>.Instance.GetPriceString(saleItem.Payment);
            }
            else if (saleItem.CostCoin > 0)
            {
                cost = saleItem.CostCoin.ToNumberString();
                costItemName = "Coin";
            }
            else if (saleItem.CostHeart > 0)
            {
                cost = saleItem.CostHeart.ToNumberString();
                costItemName = "Heart";
            }
            else if (saleItem.CostCrystal > 0)
            {
                cost = saleItem.CostCrystal.ToNumberString();
                costItemName = "Crystal";
                GOHelper.GetComponent<TDoubleClickButton>(transSpecialEvent.Find("Buy").gameObject);
            }
        }
        
        // The counter appears only for slots that can be bought more than once; for example,
        // buyLimitCount 1 and PurchaseCount 3 fill "Event_BuyCount" with 1 and 3.
        transSpecialEvent.Find("Label").GetComponent<UILabel>().text = specialItemSlot.PurchaseCount > 1 ? StringUtil.GetUIString("Event_BuyCount", buyLimitCount.ToString(), specialItemSlot.PurchaseCount.ToString()) : string.Empty;
        transSpecialEvent.Find("Buy").GetComponent<TButtonEnabler>().enableButton = !isPurchased;
        transSpecialEvent.Find("Buy/Label").GetComponent<UILabel>().text = isPurchased ? StringUtil.GetUIString("BTN_Paid") : cost;
        // The icon shows only for an unbought slot priced in coin, heart or crystal.
        transSpecialEvent.Find("Buy/Icon").gameObject.SetActive(!isPurchased && !string.IsNullOrEmpty(costItemName));
        if (transSpecialEvent.Find("Buy/Icon").gameObject.activeSelf)
        {
            transSpecialEvent.Find("Buy/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetItemIconTextureByName(costItemName);
        }

        transSpecialEvent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Pushes adList into the eight item slots. When every entry is null and no video ad is shown,
    /// it shows the back page's Empty placeholder and hides its page number.
    /// </summary>
    public void UpdateView()
    {
        bool isAllItemRecorded = true;
        for (int i = 0; i < AdPaperWidget.slotsPerDualPage; ++i)
        {
            if (adList[i] != null)
                isAllItemRecorded = false;
            slots[i].GetComponent<AdItemSlot>().UpdateView(adList[i]);
        }

        if (isAllItemRecorded && !showVideoAd)
        {
            back.Find("Empty").gameObject.SetActive(true);
            back.Find("PageNo").gameObject.SetActive(false);
        }
        else
        {
            back.Find("Empty").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Buys the slot stored by ShowSpecialAd, so ShowSpecialAd must have run on this paper first.
    /// It closes the popup, then follows the same price order used for the label.
    /// </summary>
    public void OnClickBuySpecialItem()
    {
        Debug.Log("OnClickBuySpecialItem");
        ManagerBase<UIManager>.Instance.ChangeToBasicState();

        var saleItem = ManagerBase<DataManager>.Instance.GetMyAvatar().PaymentEventList.Find(a => a.Category == SaleItemCategory.SpecialItemEventSlot && a.ID == specialItemSlot.SaleItemRef);
        if (saleItem != null)
        {
            // Real payment returns early while another purchase is in progress, or shows an alert
            // when payments are disabled. App Store and Google Play builds buy the store product
            // code; other builds send a payment collect request between Begin and
            // FinishIAPTransaction.
            if (saleItem.Payment > 0)
            {
                var paymentInfo = BlueprintStorage.Instance.Tables.Payment[saleItem.Payment];
                if (CylarixHubMain.Instance.InProgressIAP())
                    return;

                if (!ManagerBase<DataManager>.Instance.GetMyAvatar().IsPaymentEnabled())
                {
                    ManagerBase<WidgetManager>.Instance.Alert(GUIUtil.UIWorldToUIScreenPoint(transform.position), AlertMessageType.Info, "alert_payment_disabled");
                    return;
                }
                if (paymentInfo != null)
                {
                    switch (GameConfig.Build.MarketType)
                    {
                        case MarketType.AppleAppStore:
                            CylarixHubMain.Instance.PurchaseProduct(paymentInfo.AppleProductCode, specialItemSlot.SaleItemRef);
                            break;
                        case MarketType.GooglePlayStore:
                            CylarixHubMain.Instance.PurchaseProduct(paymentInfo.GoogleProductCode, specialItemSlot.SaleItemRef);
                            break;
                        default:
                            CylarixHubMain.Instance.BeginIAPTransaction();
                            PaymentInfo pay = new PaymentInfo();
                            pay.PaymentRef = paymentInfo.ID;
                            NetworkHelper.SendSaleItemPaymentCollect(specialItemSlot.SaleItemRef, string.Empty, pay, (SaleItemPaymentResult result, EventLogArgs logArgs) =>
                            {
                                CylarixHubMain.Instance.FinishIAPTransaction();
                            }, false);
                            break;
                    }
                }
                else
                {
                    DCon.LogError("payment is null : " + specialItemSlot.SaleItemRef);
                }
            }
            else if (saleItem.CostCoin > 0)
            {
                // Each currency path checks the local balance first. Too few coins opens the coin
                // shop, too few hearts shows an alert, and too few crystals opens the diamond
                // shop; otherwise the buy request is sent.
                if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Coin < saleItem.CostCoin)
                    ManagerBase<UIManager>.Instance.ShowCoinShopWidget();
                else
                    NetworkHelper.SendSpecialItemEventBuy(specialItemSlot.SaleItemRef);
            }
            else if (saleItem.CostHeart > 0)
            {
                if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Heart < saleItem.CostHeart)
                    ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_NotEnoughHeart");
                else
                    NetworkHelper.SendSpecialItemEventBuy(specialItemSlot.SaleItemRef);
            }
            else if (saleItem.CostCrystal > 0)
            {
                if (ManagerBase<DataManager>.Instance.GetMyAvatar().Money.Crystal < saleItem.CostCrystal)
                    ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
                else
                    NetworkHelper.SendSpecialItemEventBuy(specialItemSlot.SaleItemRef);
            }
        }
    }

    /// <summary>
    /// Does nothing outside an AdPaperWidget. When no ad is ready it shows an alert and reports the
    /// failure; in both cases ReloadView then rebuilds the booklet without the video ad.
    /// </summary>
    public void OnClickPlayAd()
    {
        var widget = GetComponentInParent<AdPaperWidget>();
        if (widget != null)
        {
            if (GameManager.Tools.ads.IsReadyRoadShopAd())
            {
                GameManager.Tools.ads.PlayRoadShopAd();
            }
            else
            {
                ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "Alert_OutOfAdvert");
                NetworkHelper.SendAvdvertFailRewardCollect(GameManager.Tools.ads.roadShopAdvertRef.ID);
            }
            widget.ReloadView();
        }
    }
}
