/*
 * Renders one bingo line row: a numbered "Bingo_Complete" label, text colours and background
 * chosen by whether the line is Closed, and a reward area driven by reward type or a rewarded
 * marker. UpdateSlot binds the click delegate to pass this slot's GameObject and links dragging to
 * the given scroll view. PlayEffect and PlayClickEffect change the line state first, then run
 * scale tween coroutines that redraw partway through. The latest tween ids are kept so OnDisable
 * can cancel them.
 */
using UnityEngine;

public class BingoLineSlot : MonoBehaviour
{
    public GameObject       backGround;
    public QuavaRix.BingoLine  bingoLine;

    /// <summary>
    /// Base sprite name; "On" or "Off" is appended in SetupView.
    /// </summary>
    const string            bgSpriteName = "Main_ContentBg_InBallo3224";

    /// <summary>
    /// A Closed line uses the active colour pair; every other state uses the deActive pair.
    /// </summary>
    Color32                 activeFont              = new Color32(255, 255, 255, 255);
    Color32                 activeFontEffect        = new Color32(0, 0, 0, 255);
    Color32                 deActiveFont            = new Color32(229, 229, 229, 255);
    Color32                 deActiveFontEffect      = new Color32(0, 0, 0, 255);

    /// <summary>
    /// Ids of the most recently started tweens; zero means none has started. Only the latest id per
    /// field is cancelled in OnDisable.
    /// </summary>
    int         clickedEffectId;
    int         scaleEffectId;
    AnimationCurve scaleCurve;

    #region MonoBehaviour

    void OnDisable()
    {
        if(clickedEffectId != 0)
        {
            LeanTween.cancel(clickedEffectId);
        }

        if(scaleEffectId != 0)
        {
            LeanTween.cancel(scaleEffectId);
        }
    }

    #endregion

    public void UpdateSlot(QuavaRix.BingoLine bingoLine, UIScrollView scrollView, EventDelegate OnClickRewardSlot)
    {
        this.bingoLine = bingoLine;

        var eventTrigger = backGround.transform.GetComponent<UIEventTrigger>();
        // Overwrites the first parameter in place, so the delegate must already have at least one;
        // it resolves to this slot's gameObject field.
        OnClickRewardSlot.parameters[0] = new EventDelegate.Parameter { obj = this, field = "gameObject" };
        EventDelegate.Set(eventTrigger.onClick, OnClickRewardSlot);

        TDoubleClickButton.CheckUpdate(eventTrigger.gameObject);

        // Lets drags that start on the background scroll the shared list.
        var scrollViewWidget = backGround.GetComponent<UIDragScrollView>();
        scrollViewWidget.scrollView = scrollView;

        SetupView();
    }

    void SetupView()
    {
        transform.Find("Child/LineText").GetComponent<UILabel>().text = StringUtil.GetUIString("Bingo_Complete", bingoLine.LineNo.ToString(), null, null, null);
        // Closed counts as the active look, matching the "On" background below.
        transform.Find("Child/LineText").GetComponent<UILabel>().color = (bingoLine.LineState == QuavaRix.BingoBoxState.Closed) ? activeFont : deActiveFont;
        transform.Find("Child/LineText").GetComponent<UILabel>().effectColor = (bingoLine.LineState == QuavaRix.BingoBoxState.Closed) ? activeFontEffect : deActiveFontEffect;
        
        var st = (bingoLine.LineState == QuavaRix.BingoBoxState.Closed) ? "On" : "Off";
        backGround.transform.GetComponent<UISprite>().spriteName = bgSpriteName + st;

        SetRewardViewType();
    }

    void SetRewardViewType()
    {
        UILabel text            = transform.Find("Child/Text").GetComponent<UILabel>();
        UITexture currencyIcon  = transform.Find("Child/Icon").GetComponent<UITexture>();
        UITexture itemIcon      = transform.Find("Child/Item").GetComponent<UITexture>();
        GameObject rewarded     = transform.Find("Child/Rewarded").gameObject;

        // All three are hidden first and re-enabled per case, so icons from an earlier state don't
        // linger.
        text.gameObject.SetActive(false);
        currencyIcon.gameObject.SetActive(false);
        itemIcon.gameObject.SetActive(false);

        // A rewarded line shows only the marker; text and icons stay hidden.
        if (bingoLine.LineState == QuavaRix.BingoBoxState.Rewarded)
        {
            rewarded.SetActive(true);
        }
        else
        {
            rewarded.SetActive(false);
            text.gameObject.SetActive(true);

            switch (bingoLine.RewardType)
            {
                // None leaves the label visible but empty.
                case QuavaRix.Blueprint.BingoLineRewardType.None:
                    text.text = string.Empty;
                    break;
                case QuavaRix.Blueprint.BingoLineRewardType.Coin:
                    currencyIcon.gameObject.SetActive(true);
                    currencyIcon.mainTexture = ResourceHelper.GetItemIconTextureByName("Coin");
                    // RewardCountOrID is an amount for Coin and Crystal and an id for Stuff and
                    // Ticket.
                    text.text = bingoLine.RewardCountOrID.ToString();
                    break;
                case QuavaRix.Blueprint.BingoLineRewardType.Crystal:
                    currencyIcon.gameObject.SetActive(true);
                    currencyIcon.mainTexture = ResourceHelper.GetItemIconTextureByName("Crystal");
                    text.text = bingoLine.RewardCountOrID.ToString();
                    break;
                case QuavaRix.Blueprint.BingoLineRewardType.Stuff:
                    itemIcon.gameObject.SetActive(true);
                    itemIcon.mainTexture = ResourceHelper.GetStuffIconTextureById(bingoLine.RewardCountOrID);
                    text.text = string.Empty;
                    break;
                case QuavaRix.Blueprint.BingoLineRewardType.Ticket:
                    itemIcon.gameObject.SetActive(true);
                    itemIcon.mainTexture = ResourceHelper.GetTicketIconTextureById(bingoLine.RewardCountOrID);
                    text.text = string.Empty;
                    break;
            }
        }
    }
    
    public void PlayEffect()
    {
        // The state changes now, but the view is redrawn only after the 0.15 s scale-up, so the
        // new look appears at the peak.
        bingoLine.LineState = QuavaRix.BingoBoxState.Closed;

        StartCoroutine(PlayScaleEffect());
    }

    System.Collections.IEnumerator PlayScaleEffect()
    {
        var time = 0.15f;

        scaleEffectId = LeanTween.scale(this.gameObject, new Vector3(1.1f, 1.1f, 1.1f), time).id;
        yield return new WaitForSeconds(time);

        SetupView();

        scaleEffectId = LeanTween.scale(this.gameObject, Vector3.one, time).id;
    }

    public void PlayClickEffect()
    {
        // Marks the line Rewarded, which the mid-animation redraw turns into the rewarded marker.
        bingoLine.LineState = QuavaRix.BingoBoxState.Rewarded;

        StartCoroutine(PlayClickScaleEffect());
    }
    
    System.Collections.IEnumerator PlayClickScaleEffect()
    {
        // The ease curve is loaded from Resources on every click.
        scaleCurve  = (Resources.Load("AnimCurves/PopupExpandScale", typeof(TAnimationCurve)) as TAnimationCurve).curve;
        var time    = 0.15f;

        // Sequence: shrink to 0.8, restore, redraw at 0.3 s, shrink, restore; four 0.15 s steps,
        // 0.6 s in total.
        clickedEffectId = LeanTween.scale(this.gameObject, new Vector3(0.8f, 0.8f, 0.8f), time).setEase(scaleCurve).id;
        yield return new WaitForSeconds(time);

        clickedEffectId = LeanTween.scale(this.gameObject, Vector3.one, time).setEase(scaleCurve).id;
        yield return new WaitForSeconds(time);

        SetupView();
        
        clickedEffectId = LeanTween.scale(this.gameObject, new Vector3(0.8f, 0.8f, 0.8f), time).setEase(scaleCurve).id;
        yield return new WaitForSeconds(time);

        clickedEffectId = LeanTween.scale(this.gameObject, Vector3.one, time).setEase(scaleCurve).id;
    }
}
