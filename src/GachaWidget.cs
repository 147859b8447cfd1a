/*
 * Runs a twelve-slot gacha board popup. Start looks up the child transforms and holds a shorter
 * Time.fixedDeltaTime, which OnDestroy puts back. It then either asks the server for a new board
 * or refreshes the view, and starts the idle light coroutines. UpdateView rebuilds the
 * period-ticket panel, slots, buttons and history feed from the avatar's gacha data. OnClickStart
 * swaps the idle coroutines for the spinning ones and sends the pick request. The reply stores the
 * target box through SetRewardData, and PlaySlotAnim steps round the board until it lands there.
 * frameAnim and slotAnim hold the running coroutine handles so each phase can stop the other's.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;
using Core;

public class GachaWidget : PopupBaseType1
{
    public float playSec = 3f;
    public float maxSpeed = 10f;
    public float minSpeed = 1f;
    public float curSpeed = 1f;
    public float breakSpeed = 1f;
    public float slotLightPlaySpeed = .2f;
    public float frameLightPlaySpeed = .5f;
    public float slotLightWaitSpeed = .7f;
    public float frameLightWaitSpeed = .5f;
    public GameObject historyPrefab;
    public GameObject slotPrefab;

    float originalFixedDeltaTime;
    MyAvatarData avatarData;
    AssetArgs assetArgs;
    List<MailChangeBase> mailChangeList;
    Transform btnStart;
    Transform btnClose;
    Transform btnRestart;
    Transform btnChallenge;
    Transform slots;
    Transform lights;
    Transform historyView;
    Transform freeTicketView;
    Transform freeTicketBanner;
    UILabel freeTicketRemainTime;
    Transform selectedSlot;
    int selectedSlotBoxNo;
    int boxNo = 0;
    Coroutine frameAnim;
    Coroutine slotAnim;

    /// <summary>
    /// Twelve grid cells that trace the border of a 4x4 grid clockwise, starting at the top-left.
    /// Row BoxNo-1 holds a box's column and row, so BoxNo must be 1 to 12.
    /// </summary>
    readonly int[,] slotPos = { { 0, 0 }, { 1, 0 }, { 2, 0 }, { 3, 0 }, { 3, 1 }, { 3, 2 }, { 3, 3 }, { 2, 3 }, { 1, 3 }, { 0, 3 }, { 0, 2 }, { 0, 1 } };
    const int xPadding = 150;
    const int yPadding = -120;
    /// <summary>
    /// History rows are named by counting down from this value; UpdateNoti resets it to 99 when the
    /// feed is rebuilt.
    /// </summary>
    int historyIndex = 99;

    GachaChangePick lastNoti = null;

    GachaPeriodTicketShop saleItemRef = null;

    bool isRequest = false;

    protected override void Start()
    {
        base.Start();

        btnStart = transform.Find("Panel/Left/BtnStart");
        btnClose = transform.Find("Panel/Close");
        btnRestart = transform.Find("Panel/Left/BtnRestart");
        btnChallenge = transform.Find("Panel/Left/BtnChallenge");
        lights = transform.Find("Panel/Left/Lights");
        slots = transform.Find("Panel/Left/Slots");
        historyView = transform.Find("Panel/Right/HistoryView");
        freeTicketView = transform.Find("Panel/Right/FreeTicket");
        freeTicketRemainTime = freeTicketView.Find("RemainTime/Label").GetComponent<UILabel>();
        freeTicketBanner = transform.Find("Panel/Right/FreeTicketBanner");

        SetupViewTransform(transform.Find("Panel"));

        // The saved value is restored in OnDestroy.
        originalFixedDeltaTime = Time.fixedDeltaTime;
        Time.fixedDeltaTime = 0.001f;

        avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();

        // Only the last record enumerated is kept; saleItemRef stays null if the table is empty.
        foreach (var periodTicketShop in BlueprintStorage.Instance.Tables.GachaPeriodTicketShop.Records)
        {
            saleItemRef = periodTicketShop.Value;
        }

		 // A board is renewed when there is none, when four picks are used, or when it has
		 // expired. UpdateView is skipped in that case, so nothing reads a null Gacha, and all
		 // three action buttons stay hidden until the reply.
		 if (avatarData.Gacha == null || avatarData.Gacha.PickCount >= 4 || avatarData.Gacha.ExpireAt < ManagerBase<NetworkManager>.Instance.Now)
        {
            NetworkHelper.SendGachaRenew();

            btnRestart.gameObject.SetActive(false);
            btnChallenge.gameObject.SetActive(false);
            btnStart.gameObject.SetActive(false);
        }
        else
            UpdateView();

       // Clears any running coroutines so that only one pair of idle animations runs.
       StopAllCoroutines();
        frameAnim = StartCoroutine(WaitFrameAnim());
        slotAnim = StartCoroutine(WaitSlotAnim());

        ManagerBase<SoundManager>.Instance.PlayBackground(0, "BGM-Gacha", mixLevel: 0.3f);
        ManagerBase<SoundManager>.Instance.StopAmbience();
    }

    protected override void OnEndExpand()
    {
        btnClose.gameObject.SetActive(true);
        this.gameObject.GetComponent<TBackNavigation>().enabled = true;
        this.historyView.GetComponent<SpringPanel>().enabled = true;
    }

    protected override void OnEndShrink()
    {
        ManagerBase<SoundManager>.Instance.PlayBgmAndAmbienceSound();
    }

    public void UpdateView()
    {
        UpdatePeriodTicket();
        UpdateSlots();
        UpdateButton();
        UpdateNoti();
    }

    public void OnRefreshData()
    {
        btnClose.gameObject.SetActive(true);
        this.gameObject.GetComponent<TBackNavigation>().enabled = true;
        UpdateView();
    }

    private void UpdatePeriodTicket()
    {
        bool isPossibleCreate = ManagerBase<DataManager>.Instance.GetMyAvatar().CanBuyGachaPeriodTicket();

        // The purchase banner shows while the ticket can be bought; otherwise the owned-ticket
        // panel with its countdown shows.
        freeTicketView.gameObject.SetActive(isPossibleCreate == false);
        freeTicketBanner.gameObject.SetActive(isPossibleCreate == true);

        if (saleItemRef == null)
            return;

        if (isPossibleCreate == true)
        {
            GameManager.Tools.imageDownloader.Download(saleItemRef.L10N().ImageUrl2, GOAction<Texture2D>.New(freeTicketBanner.gameObject)
                .OnLive((a) =>
                {
                    if (a != null)
                    {
                        freeTicketBanner.GetComponent<UITexture>().mainTexture = a;
                    }
                }),
                true);
        }
        else
        {
            int remainDays = ManagerBase<DataManager>.Instance.GetMyAvatar().GetGachaPeriodRemainDays();
            freeTicketRemainTime.text = StringUtil.GetUIString("Gacha_TicketDate", remainDays.ToString());

            freeTicketView.Find("BtnFree").GetComponent<TButtonEnabler>().enableButton = IsPossilbleReward();
            
            AvatarGachaPeriodTicketShop purchaseInfo = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarGachaPeriodTicketShop;
            // Reward time is StartAt plus CoolTime minutes for each turn already used. For
            // example, CoolTime 1440, TurnQty 7 and remainDays 5 give StartAt plus 2880 minutes.
            DateTime rewardTime = purchaseInfo.StartAt + TimeSpan.FromMinutes(saleItemRef.CoolTime * (saleItemRef.TurnQty - remainDays));

            // Both branches start the same timer target; they differ only in whether the ready
            // Label or the countdown Timer child is visible.
            if (IsPossilbleReward())
            {
                freeTicketView.Find("BtnFree/Timer").gameObject.SetActive(false);
                var label = freeTicketView.Find("BtnFree/Label");
                label.gameObject.SetActive(true);
                label.GetComponent<TTimer>().StartTimer(rewardTime, false);
            }
            else
            {
                freeTicketView.Find("BtnFree/Label").gameObject.SetActive(false);
                var timer = freeTicketView.Find("BtnFree/Timer");
                timer.gameObject.SetActive(true);
                timer.GetComponent<TTimer>().StartTimer(rewardTime, false);
            }

            freeTicketView.Find("Ticket/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureById(saleItemRef.Ticket.ItemRef);
            freeTicketView.Find("Ticket/Qty").GetComponent<UILabel>().text = saleItemRef.Ticket.Count.ToString();
        }
    }

    private bool IsPossilbleReward()
    {
        AvatarGachaPeriodTicketShop purchaseInfo = ManagerBase<DataManager>.Instance.GetMyAvatar().AvatarGachaPeriodTicketShop;

        // Elapsed minutes divided by CoolTime, rounded up, is the current turn. For example, 2.5
        // cool-times elapsed gives turn 3, so a LastRewardTurn of 2 allows a reward and 3 does
        // not.
        double remainTime = (ManagerBase<NetworkManager>.Instance.Now - purchaseInfo.StartAt).TotalMinutes / saleItemRef.CoolTime;

        if (purchaseInfo.LastRewardTurn >= (int)Math.Ceiling(remainTime))
            return false;

        return true;
    }

    public void OnClickBanner()
    {
        ManagerBase<UIManager>.Instance.ChangeToGUIView<LoginEventWidget>("Login Event Widget",
            GUIViewOption.Default,
            (a) => a.SetForceActivateTab(PayEventType.GachaPeriodTicketShop, true, saleItemRef != null ? saleItemRef.GachaPeriodTicketShopID : 0));
    }

    public void OnClickReceivePeriodTicket()
    {
        if (saleItemRef == null)
            return;

        // A request is ignored while isRequest is true; the collect callback clears it after
        // refreshing the view.
        if (isRequest == true)
            return;

        Vector2 posAwardBtn = GUIUtil.UIWorldToUIScreenPoint(freeTicketView.Find("BtnFree").position);

        NetworkHelper.CollectGachaPeriodTicket(saleItemRef.GachaPeriodTicketShopID, posAwardBtn, GOAction.New(gameObject).OnLive(
            () =>
            {
                UpdateView();
                isRequest = false;
            }));
    }

    public void OnFinishPeriodTicket()
    {
        UpdatePeriodTicket();
    }

    void UpdateSlots()
    {
        var boxList = avatarData.Gacha.BoxList;
        foreach (var box in boxList)
        {
            // Slots are named by box number, so each box creates its slot once and later calls
            // only update it.
            var slot = slots.Find(box.BoxNo.ToString());
            if (slot == null)
            {
                slot = NGUITools.AddChild(slots.gameObject, slotPrefab).transform;
                slot.name = box.BoxNo.ToString();
                // Grid cell times the paddings gives the local position. For example, BoxNo 5 uses
                // {3,1}, which places it at (450, -120).
                slot.localPosition = new Vector3(slotPos[box.BoxNo - 1, 0] * xPadding, slotPos[box.BoxNo - 1, 1] * yPadding);
            }
            slot.GetComponent<GachaSlot>().UpdateSlot(box.BoxNo, box.BoxState, box.ItemType, box.ItemRef, box.ItemCount, box.DisplayGrade);
        }
    }

    void UpdateButton()
    {
        // There are three button states: no picks or an expired board shows only Start; one to
        // three picks shows Start and Restart; four or more shows only Challenge.
        if (avatarData.Gacha.PickCount == 0 || avatarData.Gacha.ExpireAt < ManagerBase<NetworkManager>.Instance.Now)
        {
            btnRestart.gameObject.SetActive(false);
            btnChallenge.gameObject.SetActive(false);
            btnStart.gameObject.SetActive(true);
        }
        else if (avatarData.Gacha.PickCount < 4)
        {
            btnRestart.gameObject.SetActive(true);
            btnChallenge.gameObject.SetActive(false);
            btnStart.gameObject.SetActive(true);
        }
        else
        {
            btnRestart.gameObject.SetActive(false);
            btnChallenge.gameObject.SetActive(true);
            btnStart.gameObject.SetActive(false);
        }

        if (!btnStart.gameObject.activeSelf)
            return;

        // Cost is looked up for the next pick, PickCount+1, and compared with the summed count of
        // every gacha ticket. The number turns red when the cost is higher than that sum.
        var costData = BlueprintStorage.Instance.Tables.GachaCost[avatarData.Gacha.PickCount + 1];
        var ticketData = new List<TicketItemData>();
        avatarData.Ticket.FindItemByRefType(TicketType.Gacha, ticketData);
        int totalticketData = 0;
        foreach (var ticket in ticketData)
        {
            totalticketData += ticket.Count;
        }
        transform.Find("Panel/Left/Ticket/Number").GetComponent<UILabel>().text = totalticketData.ToString();
        btnStart.Find("Ticket/Qty").GetComponent<UILabel>().text = costData.TicketCount.ToNumberString();
        btnStart.Find("Ticket/Qty").GetComponent<UILabel>().color = (costData.TicketCount > totalticketData ?  Color.red : Color.white);
    }

    public void UpdateNoti()
    {
        var list = ManagerBase<DataManager>.Instance.GetMyAvatar().GachaNoti;
        // lastIndex is the position of the newest entry already shown, or -1 if it is not found,
        // so only later entries are added.
        int lastIndex = list.FindIndex(obj => obj != null && obj.Equals(lastNoti));
        // The feed is cleared and rebuilt when the remaining name counter is smaller than the
        // entries left to add. For example, with 10 entries and lastIndex -1, 99 < 11 is false, so
        // rows 99 to 90 are added.
        if (historyIndex < list.Count - lastIndex)
        {
            historyIndex = 99;
            lastNoti = null;
            NGUITools.DestroyChildren(historyView.Find("Slots"));
            UpdateView();
            return;
        }

        for (int i = lastIndex + 1; i < list.Count; ++i)
        {
            var noti = list[i];
            if (noti == null)
                continue;

            AddHistory(noti);
            lastNoti = noti;
        }
        historyView.Find("Slots").GetComponent<UITable>().Reposition();
    }

    protected override void OnDestroy()
    {
        Time.fixedDeltaTime = originalFixedDeltaTime;
    }

    void ShowRewardItem()
    {
        // The selected slot's screen position is where the reward display starts.
        Vector2 fromPos = GUIUtil.UIWorldToUIScreenPoint(selectedSlot.position);
        if (!assetArgs.IsEmpty())
            JobHelper.Run(Jobs.AcquireAssets(fromPos, assetArgs, false));
        if (mailChangeList != null)
            JobHelper.Push(Jobs.ApplyNonAssets(NonAssetArgs.New().Set(fromPos, mailChangeList)));
    }

    public void SetRewardData(int boxNo, AssetArgs assetArgs, List<MailChangeBase> mailChangeList)
    {
        this.boxNo = boxNo;
        this.assetArgs = assetArgs;
        this.mailChangeList = mailChangeList;
    }

    /// <summary>
    /// Idle frame blink: lights are children of each frame under lights and are named by integers.
    /// Odd-named lights pulse on one pass and even-named lights on the next, alternating every
    /// second.
    /// </summary>
    IEnumerator WaitFrameAnim()
    {
        bool oddOn = false;
        while (true)
        {
            foreach (Transform frame in lights)
            {
                foreach (Transform light in frame)
                {
                    bool on = (int.Parse(light.name) % 2 == 1) ^ oddOn;
                    if (on)
                    {
                        var tween = GOHelper.GetComponent<TweenAlpha>(light.Find("Light").gameObject);
                        tween.ResetToBeginning();
                        tween.duration = frameLightWaitSpeed;
                        tween.Play(on);
                    }
                }
            }
            oddOn = !oddOn;
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Spinning frame chase: it lights the light named index+1 and cycles index through 0 to 8, so
    /// names 1 to 9 light in turn every 0.1 seconds.
    /// </summary>
    IEnumerator PlayFrameAnim()
    {
        int index = 0;
        while (true)
        {
            foreach (Transform frame in lights)
            {
                foreach (Transform light in frame)
                {
                    bool on = int.Parse(light.name) == (index + 1);
                    if (on)
                    {
                        var tween = GOHelper.GetComponent<TweenAlpha>(light.Find("Light").gameObject);
                        tween.ResetToBeginning();
                        tween.duration = frameLightPlaySpeed;
                        tween.Play(on);
                    }
                }
            }
            index = (index + 1) % 9;
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator WaitSlotAnim()
    {
        while (true)
        {
            // Idle slot walk: it advances one box every 0.7 seconds and wraps 12 to 1. It shares
            // selectedSlotBoxNo with PlaySlotAnim, so a spin starts where the idle walk stopped.
            var newSlot = (selectedSlotBoxNo % 12) + 1;
            foreach (Transform slot in slots)
            {
                int no = int.Parse(slot.name);
                if (no == newSlot)
                {
                    bool on = (no == newSlot);
                    var tween = GOHelper.GetComponent<TweenAlpha>(slot.Find("Light").gameObject);
                    tween.ResetToBeginning();
                    tween.duration = slotLightWaitSpeed;
                    tween.Play(on);
                }
            }
            selectedSlotBoxNo = newSlot;
            yield return new WaitForSeconds(0.7f);
        }
    }

    IEnumerator PlaySlotAnim(List<GachaBox> gachaBoxes)
    {
        float totalDelta = 0;
        float lastDelta = 0;
        while (true)
        {
            // The spin ends only on the target box once speed has fallen to minSpeed + breakSpeed
            // (2 with the defaults). boxNo is 0 until the server reply sets it, so the spin cannot
            // end before the reply arrives.
            if (boxNo == selectedSlotBoxNo && curSpeed <= minSpeed+ breakSpeed) break;

            totalDelta += Time.deltaTime;
            // Speed is mirrored around the curve, falling from maxSpeed toward minSpeed over
            // playSec. If TweenCurve returns minSpeed at 0 and maxSpeed at 1, the defaults give 10
            // steps per second at the start and 1 after three seconds.
            curSpeed = maxSpeed + minSpeed - MathFunctions.TweenCurve(LeanTweenType.easeOutQuart, minSpeed, maxSpeed, Mathf.Min(totalDelta, playSec) / playSec);
            lastDelta += Time.deltaTime;
            // A step is taken for each 1/curSpeed seconds accumulated. For example, at speed 10 a
            // 0.25-second frame takes two steps and carries 0.05 seconds over.
            while (lastDelta - (1 / curSpeed) > 0)
            {
                lastDelta -= (1 / curSpeed);

                int newSlot = selectedSlotBoxNo;
                do
                {
                    // Steps skip boxes in the Closed state, except the target box.
                    newSlot = (newSlot % 12) + 1;
                }
                while ((boxNo != newSlot) && avatarData.Gacha.BoxList.Find(o => o.BoxNo == newSlot).BoxState == GachaBoxState.Closed);

                foreach (Transform slot in slots)
                {
                    int no = int.Parse(slot.name);
                    if (no == newSlot)
                    {
                        bool on = (no == newSlot);
                        if (on)
                        {
                            ManagerBase<SoundManager>.Instance.PlayUI(0, "2D-Gacha-Step", volume: 0.6f, noPitch: false);

                            var tween = GOHelper.GetComponent<TweenAlpha>(slot.Find("Light").gameObject);
                            tween.ResetToBeginning();
                            tween.duration = slotLightPlaySpeed;
                            tween.Play(on);
                            selectedSlot = slot;
                            break;
                        }
                    }
                }
                selectedSlotBoxNo = newSlot;
            }
            yield return null;
        }

        // Stops the chase; the selected slot and every frame light then flash together three
        // times, half a second apart.
        StopCoroutine(frameAnim);

        var tweenSelSlot = GOHelper.GetComponent<TweenAlpha>(selectedSlot.Find("Light").gameObject);
        tweenSelSlot.from = 0;
        tweenSelSlot.to = 1;
        tweenSelSlot.duration = 0.3f;

        for (int i = 0; i < 3; ++i)
        {
            yield return new WaitForSeconds(0.5f);

            tweenSelSlot.ResetToBeginning();
            tweenSelSlot.duration = (i < 3 ? slotLightPlaySpeed : 1f);
            tweenSelSlot.Play(true);

            foreach (Transform frame in lights)
            {
                foreach (Transform light in frame)
                {                    
                    var tweenLight = GOHelper.GetComponent<TweenAlpha>(light.Find("Light").gameObject);
                    tweenLight.ResetToBeginning();
                    tweenSelSlot.duration = (i < 3 ? frameLightPlaySpeed : 1f);
                    tweenLight.Play(true);
                }
            }
        }
        ManagerBase<SoundManager>.Instance.PlayUI(0, "2D-Gacha-Stop", volume: 0.2f, noPitch: false);
        // Rewards are shown after the stop sound. After one more second, OnRefreshData brings back
        // the close button and back navigation, and the idle coroutines replace this one.
        ShowRewardItem();
        yield return new WaitForSeconds(1f);

        OnRefreshData();
        frameAnim = StartCoroutine(WaitFrameAnim());
        slotAnim = StartCoroutine(WaitSlotAnim());
    }

    private void AddHistory(GachaChangePick noti)
    {
        if (historyView == null)
            return;

        GameObject obj = NGUITools.AddChild((historyView.Find("Slots").gameObject), historyPrefab);
        var itemObj = NGUITools.AddChild(obj.transform.Find("Child/Item").gameObject, slotPrefab);

        GachaSlot itemSlot = itemObj.GetComponent<GachaSlot>();
        if (itemSlot == null)
            return;

        // History items use box number 0 and are always shown as Opened.
        itemSlot.UpdateSlot(0, GachaBoxState.Opened, noti.ItemType, noti.ItemRef, noti.ItemCount, noti.DisplayGrade);
        obj.GetComponent<GachaHistorySlot>().UpdateSlot(historyView.GetComponent<UIScrollView>(), noti.AvatarId, noti.Nickname, itemSlot.itemName, itemSlot.displayGrade);
        obj.name = (historyIndex--).ToString();
    }

    public void OnClickStart()
    {
        // Clicks are ignored until the popup has finished expanding.
        if (!IsExpanded())
            return;

        var costData = BlueprintStorage.Instance.Tables.GachaCost[avatarData.Gacha.PickCount + 1];
        var ticketData = new List<TicketItemData>();
        avatarData.Ticket.FindItemByRefType(TicketType.Gacha, ticketData);
        int totalticketData = 0;
        foreach (var ticket in ticketData)
        {
            totalticketData += ticket.Count;
        }
        // Spinning needs a positive cost and enough tickets; otherwise the popup hides and opens
        // the Gacha tab of the ticket shop.
        if (costData.TicketCount > 0 && totalticketData >= costData.TicketCount)
        {
            btnStart.gameObject.SetActive(false);
            btnClose.gameObject.SetActive(false);
            btnChallenge.gameObject.SetActive(false);
            btnRestart.gameObject.SetActive(false);
            this.gameObject.GetComponent<TBackNavigation>().enabled = false;
            StopCoroutine(frameAnim);
            StopCoroutine(slotAnim);

            // Resetting boxNo before the spin starts stops PlaySlotAnim from ending on the
            // previous result before the new reply arrives.
            boxNo = 0;
            frameAnim = StartCoroutine(PlayFrameAnim());
            slotAnim = StartCoroutine(PlaySlotAnim(avatarData.Gacha.BoxList));

            NetworkHelper.SendGachaStart(GOAction<GachaPickAck>.New(gameObject)
                .OnLive((po) =>
                {
                    var aargs = AssetArgs.New().Set(po.MoneyChangeList).Set(po.BarnChangeList).Set(po.SiloChangeList)
                                               .Set(po.ClothBagChangeList).Set(po.FurnitureChangeList).Set(po.ArtifactChangeList)
                                               .Set(po.TicketChangeList);
                    var nargs = NonAssetArgs.New().Set(po.MailChangeList);

                    SetRewardData(po.BoxNo, aargs, po.MailChangeList);
                    JobHelper.Run(() => ManagerBase<EventLogManager>.Instance.OnGachaPick(EventLogArgs.New(aargs, nargs)));
                }).OnDead((po) =>
                {
                    var aargs = AssetArgs.New().Set(po.MoneyChangeList).Set(po.BarnChangeList).Set(po.SiloChangeList)
                                               .Set(po.ClothBagChangeList).Set(po.FurnitureChangeList).Set(po.ArtifactChangeList)
                                               .Set(po.TicketChangeList);
                    JobHelper.RunIf(!aargs.IsEmpty(), Jobs.ApplyAssets(aargs));

                    var nargs = NonAssetArgs.New().Set(po.MailChangeList);
                    JobHelper.Run(Jobs.ApplyNonAssets(nargs));

                    JobHelper.Run(() => ManagerBase<EventLogManager>.Instance.OnGachaPick(EventLogArgs.New(aargs, nargs)));
                })
            );
        }
        else
        {
            viewTransform.gameObject.SetActive(false);
            ManagerBase<UIManager>.Instance.ChangeToGUIView("Ticket Shop Widget", GUIViewOption.Default, (widget) =>
            {
                (widget as TicketShopWidget).ShopType = TicketShopType.Gacha;
            });
        }
    }

    public void OnClickClose()
    {
        ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Gacha");
        ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }

    void OnNavigateBack()
    {
        OnClickClose();
    }

    public void OnClickRefresh()
    {
        // Renewing is blocked in tutorial mode. Otherwise all action buttons hide until the
        // renewed data comes back.
        if (ManagerBase<UIManager>.Instance.IsTutorialMode())
            return;

        btnChallenge.gameObject.SetActive(false);
        btnRestart.gameObject.SetActive(false);
        btnStart.gameObject.SetActive(false);
        NetworkHelper.SendGachaRenew();
    }

    public bool IsRunning()
    {
        // Close is hidden while a spin runs and shown again by OnRefreshData and OnEndExpand.
        return !btnClose.gameObject.activeSelf;
    }

    public void OnClickGuide()
    {
        if (!IsExpanded())
            return;

        ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Gacha");
    }
}
