/*
 * Runs a store-review popup with three mutually exclusive views: Rating, Reward and Sorry.
 * OnUpdateView resets it to Rating and uses the avatar's market options to decide whether a
 * crystal reward is shown. Ok opens the store link, first requesting it and polling when none is
 * cached, then switches to Reward. Later switches to Sorry, whose button opens a conversation and
 * also leads to Reward. The waitUrl flag blocks the view-changing buttons while a link is pending.
 */
using System.Collections;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;
using UnityEngine;

public class RatingWidget : PopupBaseType1
{
    // 지급가능여부
    bool hasReward;

    // 다이아 수량
    int crystalCount;

    MarketType currentMarket;

    /// <summary>
    /// Set while the store link is being fetched. Every button except OnGetReward and OnCancelClick
    /// does nothing until the link arrives; OnCancelClick ends the wait and closes the popup.
    /// </summary>
    bool waitUrl = false;

    //================================================================
    // Functions
    //================================================================
    protected override void Start()
    {
        base.Start();

        SetupViewTransform(transform.Find("Child"));
    }

    protected override void OnUpdateView()
    {
        // 뷰 설정
        transform.Find("Child/Rating").gameObject.SetActive(true);
        transform.Find("Child/Reward").gameObject.SetActive(false);
        transform.Find("Child/Sorry").gameObject.SetActive(false);

        // 리워드 지급 가능 여부 체크
        List<MarketOption> marketOpts = DataManager.Instance.GetMyAvatar().MarketOptions;
        currentMarket = GameConfig.Build.MarketType;

        if (marketOpts != null)
        {
            // Only an option for the build's own market and of the review-reward kind counts; if
            // several match, Find returns the first.
            MarketOption option = marketOpts.Find(obj => obj.MarketType == currentMarket && obj.OptionType == MarketOptionType.ReviewReward);
            if (option != null)
            {
                hasReward = option.Active;
            }
        }

        // 등급 여부 설정
        transform.Find("Child/Rating/Item").gameObject.SetActive(hasReward);
        transform.Find("Child/Reward/Item").gameObject.SetActive(hasReward);

        if (hasReward == true)
        {
            // One crystal count feeds both views, so the amount promised on Rating matches the one
            // shown on Reward.
            crystalCount = BlueprintStorage.Instance.GetConstantInt(ConstantType.MarketReviewRewardCrystal);
            transform.Find("Child/Rating/Item/Value").GetComponent<UILabel>().text = crystalCount.ToString();
            transform.Find("Child/Reward/Item/Value").GetComponent<UILabel>().text = crystalCount.ToString();

            // With the reward item visible, the message label is raised 60 units to leave room for
            // it; otherwise it sits at its parent's origin.
            transform.Find("Child/Rating/Msg/Label").localPosition = new Vector3(0, 60, 0);
        }
        else
        {
            transform.Find("Child/Rating/Msg/Label").localPosition = Vector3.zero;
        }
    }

    public void OnCancelClick()
    {
        if (IsExpanded() == false)
            return;

        if (waitUrl == true)
            waitUrl = false;

        ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }

    public void OnOkClick()
    {
        if (IsExpanded() == false)
            return;

        if (waitUrl == true)
            return;

        // A non-null link is opened at once; null means it has not been fetched yet, so a request
        // is sent and WaitForUrl polls until it is filled.
        string url = CylarixHubMain.Instance.GetStoreLinkUrl();
        if (url != null)
        {
            OpenURL(url);
        }
        else
        {
            waitUrl = true;
            CylarixHubMain.Instance.RequestStoreLinkUrl();
            StartCoroutine(WaitForUrl());
        }
    }

    void OpenURL(string url)
    {
        // Clearing waitUrl here ends the polling loop and unblocks the other buttons, whether the
        // link came at once or through WaitForUrl.
        waitUrl = false;
        Application.OpenURL(url);

        transform.Find("Child/Rating").gameObject.SetActive(false);
        transform.Find("Child/Reward").gameObject.SetActive(true);
        transform.Find("Child/Sorry").gameObject.SetActive(false);
    }

    /// <summary>
    /// Polls once per frame and never times out. The wait ends when a link arrives or when
    /// cancel clears waitUrl.
    /// </summary>
    IEnumerator WaitForUrl()
    {
        while (waitUrl == true)
        {
            // URL 획득
            string url = CylarixHubMain.Instance.GetStoreLinkUrl();
            if (url != null)
            {
                // URL 실행
                OpenURL(url);
                break;
            }
            yield return null;
        }
    }

    public void OnClickLater()
    {
        if (IsExpanded() == false)
            return;

        if (waitUrl == true)
            return;

        transform.Find("Child/Rating").gameObject.SetActive(false);
        transform.Find("Child/Reward").gameObject.SetActive(false);
        transform.Find("Child/Sorry").gameObject.SetActive(true);
    }

    public void OnClickSorry()
    {
        if (IsExpanded() == false)
            return;

        if (waitUrl == true)
            return;

        HelpshiftAdapter.OpenConversation();

        transform.Find("Child/Rating").gameObject.SetActive(false);
        transform.Find("Child/Reward").gameObject.SetActive(true);
        transform.Find("Child/Sorry").gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends the collect request for currentMarket as set by the last OnUpdateView, after the popup
    /// has already been closed.
    /// </summary>
    public void OnGetReward()
    {
        if (IsExpanded() == false)
            return;

        // 창 닫기
        ManagerBase<UIManager>.Instance.ChangeToBasicState();

        // 다이아몬드 획득
        NetworkHelper.SendMarketReviewRewardCollect(currentMarket);
    }
}
