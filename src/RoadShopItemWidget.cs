/*
 * Shows one road shop slot and acts on it. ResetLayout picks the sell view when the slot has no
 * trader and the trade view otherwise. The sell view shows the item, its price, the delete cost
 * and an advert state that may run a cooldown countdown. The trade view swaps its two slots by
 * town and disables Accept when the player lacks the requested items. Buttons send remove, buy,
 * advert or cooldown-skip requests and then hide the popup or wait for a reply. Two locks, this
 * widget's isRequestLock and the RoadShop Widget's, keep a second request from starting while one
 * is pending.
 */
using System;
using System.Collections;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

public class RoadShopItemWidget : PopupBaseType1
{
    public Transform sellView;
    public Transform tradeView;

    /// <summary>
    /// Must be assigned before the view updates; ResetLayout draws nothing while it is null.
    /// </summary>
    public RoadShopItem shopItem;

    /// <summary>
    /// Set by OnClickOk and OnClickAdCoolTimeSkip while an advert or skip request is pending;
    /// cleared by RequestItemAdvert or by the request callbacks.
    /// </summary>
    bool isRequestLock = false;

    protected override void Start()
    {
        base.Start();

        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
    {
        ResetLayout();
    }

    private void ResetLayout()
    {
        if (shopItem == null)
            return;

        // A TraderId of 0 selects the sell view and any other value the trade view, so exactly one
        // of the two is active.
        sellView.gameObject.SetActive(shopItem.TraderId == 0);
        tradeView.gameObject.SetActive(shopItem.TraderId != 0);
        
        if (shopItem.TraderId == 0)
        {
            // The localized name fills the label, while the table's Name is used as the key for
            // the icon texture.
            string itemName = BlueprintStorage.Instance.Tables.Stuff[shopItem.StuffRef].L10N().ExtName;
            string iconName = BlueprintStorage.Instance.Tables.Stuff[shopItem.StuffRef].Name;
            
            UITexture icon =
                sellView.Find("Item/Icon").GetComponent<UITexture>();
            UILabel labelName =
                sellView.Find("Item/Name").GetComponent<UILabel>();
            UILabel labelCount =
                sellView.Find("Item/Count").GetComponent<UILabel>();

            UILabel labelPrice =
                sellView.Find("Item/Price/Label").GetComponent<UILabel>();
            UILabel labelTrash =
                sellView.Find("Trash/Crystal/Label").GetComponent<UILabel>();

            labelName.text = itemName;
            
            icon.mainTexture = ResourceHelper.GetItemIconTextureByName(iconName);
            
            labelCount.text = shopItem.Count.ToString();
            
            labelPrice.text = shopItem.Price.ToString();

            // The delete cost is shown as the constant table's raw string, without parsing it as a
            // number.
            labelTrash.text = BlueprintStorage.Instance.Tables.Constant[ConstantType.RoadShopItemDeleteCostCrystal].Value;
            
            // The advert state is only drawn in the sell branch; trade slots have no advert
            // controls.
            SetAdState();
        }
        else
        {
            bool isMine = DataManager.Instance.IsInMyTown();

            // In the player's own town the offered item (StuffRef) goes in the Sell slot and the
            // requested item in Buy; when visiting, the two swap, so the offered item appears
            // under Buy.
            Transform sellItem = isMine ? tradeView.Find("Sell") : tradeView.Find("Buy");
            Transform buyItem = isMine ? tradeView.Find("Buy") : tradeView.Find("Sell");

            // Stays false when TradeItemRef is 0, so a slot without a requested item leaves Accept
            // enabled.
            bool lackItem = false;

            // 팔기 아이템 표시
            if (shopItem.StuffRef != 0)
            {
                Stuff sellStuff = BlueprintStorage.Instance.Tables.Stuff[shopItem.StuffRef];

                UITexture icon =
                    sellItem.Find("Item/Icon").GetComponent<UITexture>();
                UILabel labelCount =
                    sellItem.Find("Item/Count").GetComponent<UILabel>();

                icon.mainTexture = ResourceHelper.GetItemIconTextureByName(sellStuff.Name);

                labelCount.text = shopItem.Count.ToString();
            }

            // 구매 아이템 표시
            if (shopItem.TradeItemRef != 0)
            {
                Stuff buyStuff = BlueprintStorage.Instance.Tables.Stuff[shopItem.TradeItemRef];

                UITexture icon =
                    buyItem.Find("Item/Icon").GetComponent<UITexture>();
                UILabel labelCount =
                    buyItem.Find("Item/Count").GetComponent<UILabel>();

                icon.mainTexture = ResourceHelper.GetItemIconTextureByName(buyStuff.Name);

                labelCount.text = shopItem.TradeItemCount.ToString();

                // Barn-type items are checked against the avatar's stuff storage and all other
                // types against seed storage, each for the full TradeItemCount.
                if (buyStuff.Type == StuffType.Barn)
                {
                    if (DataManager.Instance.GetMyAvatar().StuffStorage.HasItem(shopItem.TradeItemRef, shopItem.TradeItemCount) == false)
                    {
                        lackItem = true;
                    }
                }
                else
                {
                    if (DataManager.Instance.GetMyAvatar().SeedStorage.HasItem(shopItem.TradeItemRef, shopItem.TradeItemCount) == false)
                    {
                        lackItem = true;
                    }
                }

                // A red count shows that the player cannot pay the requested amount; white means
                // they can.
                labelCount.color = lackItem == true ? Color.red : Color.white;
            }

            // The owner sees the Trash button and a visitor sees Accept; Accept stays inactive for
            // the owner even when enabled.
            tradeView.Find("Trash").gameObject.SetActive(DataManager.Instance.IsInMyTown());
            tradeView.Find("Accept").gameObject.SetActive(!DataManager.Instance.IsInMyTown());
            tradeView.Find("Accept").GetComponent<TButtonEnabler>().enableButton = !lackItem;
        }
    }

    //================================================================
    // AD
    //================================================================
    public void SetAdState()
    {
        Debug.Log("SetAdState");
        
        // Handles three cases: an item already advertised shows AD with its check mark; a finished
        // cooldown shows AD with its text; a running cooldown shows ADTime and starts a countdown.
        Transform adView = transform.Find("Child/Sell/AD");
        Transform adTimeView = transform.Find("Child/Sell/ADTime");

        if (shopItem.AdvertState == RoadShopItemAdvertState.Advert)
        {
            adTimeView.gameObject.SetActive(false);

            adView.gameObject.SetActive(true);
            adView.Find("Check").gameObject.SetActive(true);
            adView.Find("Text").gameObject.SetActive(false);
        }
        else
        {
            DateTime canAdAt = DataManager.Instance.GetTown().RoadShop.CanAdvertAt;

            // The comparison is strict, so a cooldown ending exactly now still takes the countdown
            // branch, which then finishes almost at once.
            if (canAdAt < NetworkManager.Instance.Now)
            {
                adTimeView.gameObject.SetActive(false);

                adView.gameObject.SetActive(true);
                adView.Find("Check").gameObject.SetActive(false);
                adView.Find("Text").gameObject.SetActive(true);
            }
            else
            {
                adView.gameObject.SetActive(false);

                adTimeView.gameObject.SetActive(true);

                StartCoroutine(CalcTimeCrystal(adView, adTimeView, canAdAt));
            }
        }
    }

    /// <summary>
    /// Updates the countdown and the skip price about once per real second until the cooldown runs
    /// out, then hides ADTime and shows AD. Example: 2.4 s left shows and waits 1 s; 1.4 s shows
    /// and waits again; at 0.4 s the whole-second count is 0, so it waits the last 0.4 s and
    /// switches.
    /// </summary>
    IEnumerator CalcTimeCrystal(Transform adView, Transform adTimeView, DateTime canAdAt)
    {
        UILabel time = adTimeView.Find("Time").GetComponent<UILabel>();
        UILabel crystal = adTimeView.Find("Label").GetComponent<UILabel>();

        // The skip price is read once when the countdown starts; a later table change is not
        // reflected until SetAdState runs again.
        int crystalCount = BlueprintStorage.Instance.GetConstantInt(ConstantType.RoadShopAdvertCoolTimeSkipCostCrystal);

        while (true)
        {
            TimeSpan spanTime = canAdAt - NetworkManager.Instance.Now;

            if (((int)spanTime.TotalSeconds) > 0)
            {
                time.text = StringUtil.GetFullTimeSpanString(spanTime);
                crystal.text = crystalCount.ToString();
                // Realtime waits ignore Time.timeScale, so the countdown keeps pace with server
                // time even when the game is paused or slowed.
                yield return new WaitForSecondsRealtime(1);
            }
            else
            {
                // Covers only the leftover fraction under one second; a cooldown already past
                // skips the wait and switches immediately.
                if (spanTime.TotalSeconds > 0)
                {
                    yield return new WaitForSecondsRealtime((float)spanTime.TotalSeconds);
                }
                                
                adTimeView.gameObject.SetActive(false);

                adView.gameObject.SetActive(true);
                
                break;
            }
        }
    }

    public void OnClickClose()
    {
        if (IsExpanded() == false)
            return;

        ManagerBase<WidgetManager>.Instance.HideWidget("RoadShopItem Widget");
    }

    /// <summary>
    /// Routes back navigation to the same path as the close button, including the IsExpanded check.
    /// </summary>
    private new void OnNavigateBack()
    {
        OnClickClose();
    }

    /// <summary>
    /// Shows an alert for a sold-out slot; otherwise sends a remove request, the plain one for a
    /// sale slot and the trade one for a trade slot. Each request gets a callback that opens the
    /// diamond shop. The popup is hidden in every case right after the request goes out.
    /// </summary>
    public void DumpItem()
    {
        if (IsExpanded() == false)
            return;

        if (shopItem.SellingState == RoadShopItemState.SoldOut)
        {
            string msg = StringUtil.GetUIString("RoadShop_Alert_SoldOut");
            ManagerBase<WidgetManager>.Instance.AlertWithString(Vector3.zero, AlertMessageType.Prohibition, msg);
        }
        else
        {
            if (shopItem.TraderId == 0)
            {
                NetworkHelper.SendRoadShopItemRemove(shopItem.SlotNo, GOAction.New(gameObject)
                                                                               .OnLive(
                                                                                   () =>
                                                                                   {
                                                                                       ShowDiamondShop();
                                                                                   })
                    );
            }
            else
            {
                NetworkHelper.SendRoadShopItemTradeRemove(shopItem.SlotNo, GOAction.New(gameObject)
                                                                                    .OnLive(
                                                                                        () =>
                                                                                        {
                                                                                            ShowDiamondShop();
                                                                                        })
                    );
            }
        }

        ManagerBase<WidgetManager>.Instance.HideWidget("RoadShopItem Widget");
    }

    /// <summary>
    /// Buys the slot through the RoadShop Widget's lock, so only one purchase can be pending across
    /// the shop. The lock is set only after the stuff lookup succeeds, so an early return leaves it
    /// clear.
    /// </summary>
    public void AcceptItem()
    {
        if (IsExpanded() == false)
            return;

        RoadShopWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<RoadShopWidget>("RoadShop Widget");
        if (widget != null && widget.isRequestLock == true)
        {
            return;
        }

        Stuff currentStuff = BlueprintStorage.Instance.Tables.Stuff[this.shopItem.StuffRef];
        if (currentStuff == null)
        {
            return;
        }

        if (widget != null)
        {
            widget.isRequestLock = true;
        }

        // When the trader is not the player the plain buy is sent; otherwise the trade buy is sent
        // with the full item, price and trade details.
        if (shopItem.TraderId != DataManager.Instance.GetMyAvatarID())
        {
            // The first callback opens the diamond shop; the last looks the RoadShop Widget up
            // again by name and releases its lock.
            NetworkHelper.SendRoadShopItemBuy(shopItem.SlotNo, GUIUtil.UIWorldToUIScreenPoint(transform.position), () =>
                                                                                                                   {
                                                                                                                       ManagerBase<WidgetManager>.Instance.ShowWidget("Diamond Shop Widget");
                                                                                                                   }, currentStuff.Type, () =>
                                                                                                                                               {
                                                                                                                                                   widget = ManagerBase<WidgetManager>.Instance.GetWidget<RoadShopWidget>(
                                                                                                                                                       "RoadShop Widget");
                                                                                                                                                   if (widget != null)
                                                                                                                                                   {
                                                                                                                                                       widget.isRequestLock
                                                                                                                                                           = false;
                                                                                                                                                   }
                                                                                                                                               });
        }
        else
        {
            NetworkHelper.SendRoadShopItemTradeBuy(shopItem.SlotNo, shopItem.StuffRef, shopItem.Count, shopItem.Price, shopItem.TradeItemRef,
                                                   shopItem.TradeItemCount, GUIUtil.UIWorldToUIScreenPoint(transform.position),
                                                   () => { ManagerBase<WidgetManager>.Instance.ShowWidget("Diamond Shop Widget"); }, currentStuff.Type,
                                                   () =>
                                                   {
                                                       widget = ManagerBase<WidgetManager>.Instance.GetWidget<RoadShopWidget>("RoadShop Widget");
                                                       if (widget != null)
                                                       {
                                                           widget.isRequestLock = false;
                                                       }
                                                   });
        }

        // The popup hides immediately; the lock on the shop widget is released later by the
        // request's callback.
        ManagerBase<WidgetManager>.Instance.HideWidget("RoadShopItem Widget");
    }

    /// <summary>
    /// A sold-out slot gets an alert and closes the popup without taking the lock; otherwise the
    /// lock is held until the advert request finishes.
    /// </summary>
    public void OnClickOk()
    {
        if (IsExpanded() == false)
            return;

        if (isRequestLock == true)
            return;

        if (shopItem.SellingState == RoadShopItemState.SoldOut)
        {
            string msg = StringUtil.GetUIString("RoadShop_Alert_SoldOut");
            ManagerBase<WidgetManager>.Instance.AlertWithString(Vector3.zero, AlertMessageType.Prohibition, msg);
            ManagerBase<WidgetManager>.Instance.HideWidget("RoadShopItem Widget");
            return;
        }

        isRequestLock = true;

        RequestItemAdvert();
    }

    void RequestItemAdvert()
    {
        // Re-enables the ADTime button that OnClickAdCoolTimeSkip disables, since this also runs
        // as the skip's follow-up step.
        transform.Find("Child/Sell/ADTime").GetComponent<TButtonEnabler>().enableButton = true;

        // Only a slot not yet advertised sends a request, and its callback releases the lock; an
        // advertised slot releases it at once, so the lock never stays held on this path.
        if (shopItem.AdvertState == RoadShopItemAdvertState.NotAdvert)
        {
            NetworkHelper.SendRoadShopItemAdvert(shopItem.SlotNo, GOAction.New(gameObject).OnLive(() =>
                                                                                                  {
                                                                                                      isRequestLock = false;
                                                                                                  }));
        }
        else
        {
            isRequestLock = false;
        }
    }

    public void OnClickAdCoolTimeSkip()
    {
        if (IsExpanded() == false)
            return;

        if (isRequestLock == true)
            return;

        isRequestLock = true;

        // Disabled so the skip cannot be pressed again while the request is pending;
        // RequestItemAdvert or ShowDiamondShop enables it again.
        transform.Find("Child/Sell/ADTime").GetComponent<TButtonEnabler>().enableButton = false;

        // After a successful skip the advert request is sent as a chain; a lack of crystals opens
        // the diamond shop. The lock is released once the reply, whatever it is, has been handled.
        NetworkHelper.SendRoadShopAdvertCoolTimeSkip(nextFun: GOAction.New(gameObject).OnLive(() =>
                                                                                               {
                                                                                                   RequestItemAdvert();
                                                                                               }),
                                                     underflowCrystalHandler: GOAction.New(gameObject).OnLive(() =>
                                                                                                         {
                                                                                                             ShowDiamondShop();
                                                                                                         }),
                                                     unLockFun: GOAction.New(gameObject).OnLive(() =>
                                                                                                   {
                                                                                                       isRequestLock = false;
                                                                                                   }));
    }

    private void ShowDiamondShop()
    {
        // Enables ADTime again before opening the shop, so the skip button works when the player
        // returns.
        transform.Find("Child/Sell/ADTime").GetComponent<TButtonEnabler>().enableButton = true;

        ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
    }
}
