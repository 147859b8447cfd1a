/*
 * Runs one farm plot in a farming mini-game, ticking once per second through a coroutine. A growth
 * gauge moves the crop through the Seed, Sprout00, Sprout01 and Corn stages, and each stage has
 * its own sprite that fades in and out. A wild pig appears after a number of ticks. While it is
 * visible, growth runs backwards and the crop plays a shaking "eaten" tween instead of its idle
 * animation. Clicking ripe corn scores SCORE_FRAM and replants the plot, and clicking the pig
 * scores SCORE_WILD_PIG and sends it away. LeanTween ids for the shaking tween are kept in one
 * queue per crop sprite, so they can be cancelled later.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;

public class MinigameFarmSlot : MonoBehaviour {

    public UILabel scoreLabel;

    public UISprite wildPig;

    public UISprite uiSeed;
    public UISprite uiSprout00;
    public UISprite uiSprout01;
    public UISprite uiCorn;

    /// <summary>
    /// The stage whose sprite is currently shown. SetFarmImage updates it, and the coroutine,
    /// SetScore and the pig callbacks read it.
    /// </summary>
    public FarmState currentFarmState { get; set; }
    public int farmScore { get; set; }
    public int index { get; set; }

    /// <summary>
    /// Points for harvesting corn and for chasing off the pig. Both are added to farmScore in
    /// SetScore.
    /// </summary>
    public const int SCORE_FRAM = 50;
    public const int SCORE_WILD_PIG = 20;
    /// <summary>
    /// The upper bound of framGauge and the Corn threshold. Stages map as 0–3 Seed, 4–9 Sprout00,
    /// 10–11 Sprout01, and 12 Corn.
    /// </summary>
    private const int GAUGE_MAX = 12;
    /// <summary>
    /// Added to framGauge on each tick while the pig is visible, so growth runs backwards down to
    /// zero.
    /// </summary>
    private const int WILD_PIG_GAUGE = -1;
    private const int FARM_GAUGE = 1;
    /// <summary>
    /// The x position the pig is reset to after it leaves. Its slide-in starts from here.
    /// </summary>
    private const int WILD_PIG_X = -100;
    private const int SPROUT_Y = 40;

    /// <summary>
    /// COOLTIME_SEED and COOLTIME_SPROUT00 are used as framGauge thresholds, not as durations.
    /// COOLTIME_WILD_PIG sets how many ticks pass before a pig appears.
    /// </summary>
    private const int COOLTIME_FARM = 4;
    private const int COOLTIME_WILD_PIG = 8;
    private const int COOLTIME_SEED = 4;
    private const int COOLTIME_SPROUT00 = 10;

    /// <summary>
    /// Growth ticks, kept between 0 and GAUGE_MAX by CountGuage. Clicks reset it to zero.
    /// </summary>
    private int framGauge;
    /// <summary>
    /// Ticks since the pig last left or was reset. The pig is due once this reaches randomPigGauge.
    /// </summary>
    private int wildPigGauge;

    /// <summary>
    /// randomPigGauge is the tick target for the next pig. randomFarmGauge is the number of seconds
    /// an empty plot waits before a seed appears.
    /// </summary>
    private int randomPigGauge;
    private int randomFarmGauge;

    /// <summary>
    /// True only from the end of the pig's slide-in until its fade-out starts. ClickPigAction
    /// requires it.
    /// </summary>
    private bool isWPClickAble;

    /// <summary>
    /// One queue per crop sprite, holding the ids of its shaking "eaten" tweens so ClearLeanTween
    /// can cancel them.
    /// </summary>
    public System.Collections.Generic.Queue<int> SeedLeanTweenIds, Sprout00LeanTweenIds, Sprout01LeanTweenIds, CornLeanTweenIds;
    void Start()
    {
        // The queues must exist before the coroutine starts, because the pig's arrival enqueues
        // tween ids.
        initQueue();

        isWPClickAble = false;

        InitFarmGuage();
        InitWildPigGauge();
        // Started by name, so only a string-based StopCoroutine with this same name can stop it.
        StartCoroutine("SetFarmAnimation");
        farmScore = 0;
    }

    void initQueue()
    {
        this.SeedLeanTweenIds = new System.Collections.Generic.Queue<int>();
        this.Sprout00LeanTweenIds = new System.Collections.Generic.Queue<int>();
        this.Sprout01LeanTweenIds = new System.Collections.Generic.Queue<int>();
        this.CornLeanTweenIds = new System.Collections.Generic.Queue<int>();
    }

    /// <summary>
    /// Each delegate's first parameter is bound to this slot's gameObject, so the shared handler
    /// can tell which slot was clicked. EventDelegate.Set replaces any handlers already on the
    /// trigger.
    /// </summary>
    public void UpdateDelegateSlot(int index, EventDelegate OnClickWildPig, EventDelegate OnClickFarm) {
        this.index = index;

        UIEventTrigger WPEventTriger = wildPig.transform.GetComponent<UIEventTrigger>();
        OnClickWildPig.parameters[0] = new EventDelegate.Parameter() { obj = this, field = "gameObject" };
        EventDelegate.Set(WPEventTriger.onClick, OnClickWildPig);

        UIEventTrigger FarmEventTriger = uiCorn.transform.GetComponent<UIEventTrigger>();
        OnClickFarm.parameters[0] = new EventDelegate.Parameter() { obj = this, field = "gameObject" };
        EventDelegate.Set(FarmEventTriger.onClick, OnClickFarm);
    }
    public bool ClickFarmAction() {
        // A farm click does nothing while the pig is visible, and the caller gets false.
        if (wildPig.gameObject.activeSelf)
        {
            // 현재 멧돼지가 활성화 중이다.
            return false;
        }
        Transform fungTransfrom = transform.Find("Child/Farm/Corn/CornFung");
        fungTransfrom.GetComponent<TweenScale>().ResetToBeginning();
        fungTransfrom.gameObject.SetActive(true);
        fungTransfrom.GetComponent<UISpriteAnimation>().Play();

        // The gauge is reset before SetScore. Only a click in the Corn stage adds points and
        // replants, and a click in any other stage just restarts growth from zero.
        framGauge = 0;
        SetScore();
        return true;
    }
    public bool ClickPigAction() {
        // Pig clicks are refused until the slide-in has finished, and again once the fade-out has
        // begun.
        if (!isWPClickAble)
        {
            return false;
        }

        Transform fungTransfrom = transform.Find("Child/PigFung");
        fungTransfrom.gameObject.SetActive(true);
        fungTransfrom.GetComponent<UISpriteAnimation>().Play();

        // Resetting the gauge makes the coroutine's next tick fall into the below-target branch.
        wildPigGauge = 0;
        SetScore();
        return true;
    }

    private void InitWildPigGauge() {
        randomPigGauge = UnityEngine.Random.Range(COOLTIME_WILD_PIG, COOLTIME_WILD_PIG);
        // Restarts the count, so the next pig waits another randomPigGauge ticks.
        wildPigGauge = 0;
    }

    private void InitFarmGuage() {
        currentFarmState = FarmState.Empty;
        // The integer Random.Range excludes its maximum, so this yields 1, 2 or 3 seconds of empty
        // plot.
        randomFarmGauge = UnityEngine.Random.Range(FARM_GAUGE, COOLTIME_SEED);
        framGauge = 0;
    }
    /// <summary>
    /// One pass per second, plus the waits inside it. Each pass picks the stage from framGauge,
    /// updates the sprite, handles the pig, and then advances the gauge.
    /// </summary>
    IEnumerator SetFarmAnimation()
    {

        FarmState state = currentFarmState;
        while (true)
        {
            // An empty plot waits randomFarmGauge seconds first. After that, framGauge (0 after
            // InitFarmGuage) maps to Seed on this pass.
            if (currentFarmState == FarmState.Empty) {
                state = FarmState.Empty;
                yield return new WaitForSeconds(randomFarmGauge);
                state = FarmState.Seed;
            }

            // For example, framGauge 7 gives Sprout00, 11 gives Sprout01, and 12 gives Corn.
            if (framGauge < COOLTIME_SEED) {
                state = FarmState.Seed;
            } else if (COOLTIME_SEED <= framGauge && framGauge < COOLTIME_SPROUT00) {
                state = FarmState.Sprout00;
            } else if (COOLTIME_SPROUT00 <= framGauge && framGauge < GAUGE_MAX) {
                state = FarmState.Sprout01;
            } else if (GAUGE_MAX <= framGauge) {
                state = FarmState.Corn;
            }
            
            // The stage is taken from the gauge before CountGuage runs, so a stage change shows
            // one tick after the gauge crosses a threshold.
            SetFarmImage(state);

            if (wildPigGauge < randomPigGauge)
            {
                // A pig still visible while the count is below target is faded out. This happens
                // right after a successful pig click has reset the count.
                if (wildPig.gameObject.activeSelf)
                {
                    SetWildPig(false);
                }
                wildPigGauge++;
            }
            else
            {
                if(wildPig.gameObject.activeSelf == false)
                {
                    // The plot is checked again after the one-second wait, because a harvest
                    // during the wait empties it and no pig should then appear.
                    yield return new WaitForSeconds(1f);
                    if (currentFarmState != FarmState.Empty)
                    {
                        SetWildPig(true);
                    }                    
                }
            }
            CountGuage();

            yield return new WaitForSeconds(1f);
        }
    }    

    private void CountGuage() {
        // While the pig is visible, the gauge drops by one per tick and is kept at zero or above.
        // For example, a ripe 12 becomes 11, so the next pass shows Sprout01.
        if (wildPig.gameObject.activeSelf)
        {
            if (0 < framGauge) {
                framGauge += WILD_PIG_GAUGE;
            }

            if (framGauge < 0) {
                framGauge = 0;
            }
        }
        else
        {
            // With no pig, the gauge rises by one per tick and stops at GAUGE_MAX.
            if (framGauge < GAUGE_MAX)
            {
                framGauge++;
            }

            if (GAUGE_MAX < framGauge)
            {
                framGauge = GAUGE_MAX;
            }
        }
    }

    void SetFarmImage(FarmState state) {
        // Nothing happens when the stage is unchanged, so calling this on every tick restarts no
        // tweens.
        if (currentFarmState == state) {
            return;
        }

        // For Empty, GetUISprout returns null, and both fade methods ignore null, so the plot just
        // goes blank.
        FadeOutSprout(GetUISprout(currentFarmState));

        if (state != FarmState.Empty) {
            FadeInSprout(GetUISprout(state));
        }
        currentFarmState = state;
    }

    void SetWildPig(bool isPig)
    {
        if (isPig)
        {
            FadeInWildPig();
        }
        else
        {
            FadeOutWildPig();
        }
    }

    private void SetScore() {
        // Runs before the pig or farm state changes, so the label reads the same pig visibility
        // used to choose the points below.
        ScoreAnimation();

        // The pig is checked first. While it is visible, only the pig's points are added and the
        // corn is not harvested.
        if (wildPig.gameObject.activeSelf)
        {
            farmScore += SCORE_WILD_PIG;
            SetWildPig(false);
            InitWildPigGauge();
            return;
        }

        // Only ripe corn scores. Harvesting empties the plot and resets both gauges, so the pig
        // countdown also restarts.
        if (currentFarmState == FarmState.Corn)
        {
            farmScore += SCORE_FRAM;
            SetFarmImage(FarmState.Empty);
            InitFarmGuage();
            InitWildPigGauge();
            return;
        }
    }

    private void ScoreAnimation()
    {
        scoreLabel.alpha = 1f;
        scoreLabel.gameObject.SetActive(true);

        // The label shows the SCORE constants, which are the same values farmScore adds.
        if (wildPig.gameObject.activeSelf)
        {
            scoreLabel.text = "+" + SCORE_WILD_PIG;
        }
        else
        {
            scoreLabel.text = "+" + SCORE_FRAM;
        }

        // The label rises 50 units over one second, then hides and returns to the origin for the
        // next score.
        LeanTween.moveLocalY(scoreLabel.gameObject, 50f, 1f).setEase(LeanTweenType.linear).setOnComplete(delegate () {
            scoreLabel.gameObject.SetActive(false);
            scoreLabel.transform.localPosition = new Vector3(0f, 0f, 0f);
        });
    }
    void FadeInWildPig()
    {
        // Does nothing if the pig is already visible. Its NGUI tweens are stopped before it is
        // shown again.
        if (wildPig.gameObject.activeSelf)
        {
            return;
        }
        wildPig.GetComponent<TweenAlpha>().enabled = false;
        wildPig.GetComponent<TweenScale>().enabled = false;
        wildPig.GetComponent<TweenColor>().enabled = false;

        wildPig.alpha = 1f;

        wildPig.gameObject.SetActive(true);

        // The pig slides 50 units right from where it is. From WILD_PIG_X, that is -100 to -50.
        float wildPigMoveX = wildPig.transform.localPosition.x+ 50f;
        wildPig.alpha = 1f;
        wildPig.gameObject.SetActive(true);

        // The crop shake, the pig's eating tweens and clickability all start only when the
        // slide-in completes.
        LeanTween.moveLocalX(wildPig.gameObject, wildPigMoveX, 0.5f).setEase(LeanTweenType.easeInOutBack).setOnComplete(delegate () {
            FarmEatAnimation(true, GetUISprout(currentFarmState));
            WildPigEatAnimation(true);

            isWPClickAble = true;
        });
    }

    public void WildPigEatAnimation(bool Enabled) {
        // The alpha tween is always stopped here. The scale and colour tweens restart from the
        // beginning when enabling, and are stopped when disabling.
        wildPig.GetComponent<TweenAlpha>().enabled = false;
        if (Enabled)
        {
            wildPig.GetComponent<TweenScale>().ResetToBeginning();
            wildPig.GetComponent<TweenColor>().ResetToBeginning();
        }
        wildPig.GetComponent<TweenScale>().enabled = Enabled;
        wildPig.GetComponent<TweenColor>().enabled = Enabled;
    }
    void FadeOutWildPig()
    {
        if (!wildPig.gameObject.activeSelf)
        {
            return;
        }
        // Clicks are disabled as soon as the fade-out starts. The pig stays active until
        // FadeOutWildPigFinish, so activeSelf remains true while it fades.
        isWPClickAble = false;

        wildPig.GetComponent<TweenAlpha>().ResetToBeginning();
        wildPig.GetComponent<TweenAlpha>().enabled = true;
    }
    public void FadeOutWildPigFinish() {
        // The current crop switches from the shaking tween back to its idle animation.
        // SetSproutAnimation is called directly, because SetFramAnimation would still see the pig
        // as active.
        FarmEatAnimation(false, GetUISprout(currentFarmState));
        SetSproutAnimation(true, GetUISprout(currentFarmState));
        WildPigEatAnimation(false);

        // This is the only place in this class that deactivates the pig. The pig is put back at
        // its start pose, with x at WILD_PIG_X, scale 1 and opaque white.
        wildPig.gameObject.SetActive(false);
        wildPig.transform.localPosition = new Vector3(WILD_PIG_X,0f,0f);
        wildPig.transform.localScale = new Vector3(1f,1f,1f);
        wildPig.color = new Color(1f, 1f, 1f, 1f);

        Transform fungTransfrom = transform.Find("Child/PigFung");
        fungTransfrom.gameObject.SetActive(false);

        wildPig.GetComponent<TweenAlpha>().enabled = false;
    }

    public void FadeInSprout(UISprite inSprout)
    {
        if (inSprout == null)
        {
            return;
        }

        // A sprite that is already active is not faded in again, so its running tweens are not
        // restarted.
        if (inSprout.gameObject.activeSelf)
        {
            return;
        }
        // Stops a fade-out alpha tween that may still be running, so it does not fight the
        // LeanTween alpha fade below.
        inSprout.GetComponent<TweenAlpha>().enabled = false;

        if (inSprout == uiCorn)
        {
            uiCorn.GetComponent<TweenScale>().enabled = false;
            uiCorn.GetComponent<TweenAlpha>().enabled = false;
        }
        // Starts fully transparent, so the alpha tween below fades it in from zero.
        inSprout.alpha = 0f;
        inSprout.gameObject.SetActive(true);

        //콩인 경우 연출 조금 바꿔본다.
        if (inSprout == uiSeed)
        {
            // For the seed, the position tween is stopped. It gets an alpha fade over one second
            // and a scale bounce of 0.7, 1, 1.2 and back to 1, lasting 0.5 s in total, and its
            // idle or shaking animation starts only after the bounce ends.
            inSprout.GetComponent<TweenPosition>().enabled = false;
            inSprout.SetDirty();

            LeanTween.value(inSprout.gameObject, v => inSprout.alpha = v, 0f, 1f, 1f).setEase(LeanTweenType.easeOutExpo);

            LeanTween.scale(inSprout.gameObject, new Vector3(0.7f, 0.7f, 0.7f), 0.1f).setEase(LeanTweenType.easeOutQuad)
                .setOnComplete(delegate () {
                    LeanTween.scale(inSprout.gameObject, new Vector3(1f, 1f, 1f), 0.1f).setEase(LeanTweenType.easeInQuad)
                    .setOnComplete(delegate () {
                        LeanTween.scale(inSprout.gameObject, new Vector3(1.2f, 1.2f, 1.2f), 0.1f).setEase(LeanTweenType.easeOutQuad)
                        .setOnComplete(delegate () {
                            LeanTween.scale(inSprout.gameObject, new Vector3(1f, 1f, 1f), 0.2f).setEase(LeanTweenType.easeInQuad).setOnComplete(delegate () {
                                SetFramAnimation(true, inSprout);
                            });
                        });
                    });
                });
            
        }
        else
        {
            // The other stages fade in over 1.8 s while their animation starts at once.
            LeanTween.value(inSprout.gameObject, v => inSprout.alpha = v, 0f, 1f, 1.8f).setEase(LeanTweenType.easeOutExpo).setOnComplete(delegate () {
                
                });
            SetFramAnimation(true, inSprout);
        }
    }

    public void FadeOutSprout(UISprite outSprout)
    {
        if (outSprout == null)
        {
            return;
        }

        // Inactive sprites are skipped, so fading out a stage that never showed does nothing.
        if (!outSprout.gameObject.activeSelf)
        {
            return;
        }
        // The idle or shaking animation is stopped before the alpha fade starts.
        SetFramAnimation(false, outSprout);
        
        // Corn also hides the click burst effect and resets its scale, which the corn scale tween
        // may have changed. In both branches, alpha goes back to 1 after the sprite is hidden.
        if (outSprout == uiCorn)
        {
            outSprout.GetComponent<TweenAlpha>().ResetToBeginning();
            outSprout.GetComponent<TweenAlpha>().enabled = true;
            outSprout.GetComponent<TweenAlpha>().SetOnFinished(delegate {
                Transform fungTransfrom = transform.Find("Child/Farm/Corn/CornFung");
                fungTransfrom.gameObject.SetActive(false);
                outSprout.gameObject.SetActive(false);
                outSprout.alpha = 1f;
                outSprout.transform.localScale = new Vector3(1f,1f,1f);
            });
        }
        else
        {
            outSprout.GetComponent<TweenAlpha>().ResetToBeginning();
            outSprout.GetComponent<TweenAlpha>().enabled = true;
            outSprout.GetComponent<TweenAlpha>().SetOnFinished(delegate {
                outSprout.gameObject.SetActive(false);
                outSprout.alpha = 1f;
            });
        }

        
    }

    void SetFramAnimation(bool isStart, UISprite uiSprout)
    {
        // Picks the shaking "eaten" tween while the pig is visible, and the idle animation
        // otherwise.
        if (wildPig.gameObject.activeSelf)
        {
            FarmEatAnimation(isStart, uiSprout);
        }
        else
        {
            SetSproutAnimation(isStart, uiSprout);
        }
    }

    void SetSproutAnimation(bool isStart, UISprite uiSprout)
    {

        // Corn uses its scale tween as its idle animation. The other stages bob with their
        // position tween.
        if (uiSprout == uiCorn)
        {
            CornAnimation(isStart, uiSprout);
        }
        else
        {
            FarmUpDownAnimation(isStart, uiSprout);
        }
    }

    void FarmUpDownAnimation(bool isStart, UISprite uiSprout)
    {
        if (uiSprout == null)
        {
            return;
        }

        if (!uiSprout.gameObject.activeSelf)
        {
            return;
        }

        if (isStart)
        {
            // The sprite is put back at (0, SPROUT_Y) before the position tween is enabled, so
            // bobbing starts from a known spot.
            uiSprout.transform.localPosition = new Vector3(0f, SPROUT_Y, 0f);
            uiSprout.GetComponent<TweenPosition>().enabled = true;
        }
        else
        {
            uiSprout.GetComponent<TweenPosition>().enabled = false;
        }
    }

    void FarmEatAnimation(bool isStart, UISprite uiSprout)
    {
        if (uiSprout == null)
        {
            return;
        }

        if (!uiSprout.gameObject.activeSelf)
        {
            return;
        }
        if (isStart)
        {
            // Moves back and forth between x 0 and x -5 at y 40, every 0.1 s, looping until
            // cancelled.
            Vector3 sFrom = new Vector3(0f, SPROUT_Y, 0f);
            Vector3 sTo = new Vector3(sFrom.x - 5f, sFrom.y, sFrom.z);

            LTDescr testTween = LeanTween.value(uiSprout.gameObject, sFrom, sTo, 0.1f)
                .setEase(LeanTweenType.linear)	// See http://www.leantween.com/#Easing for examples
                .setLoopPingPong()
                .setOnUpdate(
                    (Vector3 val) =>
                    {
                        uiSprout.transform.localPosition = val;
                    }
                );

            // The tween id is stored in this sprite's queue, so ClearLeanTween can cancel the
            // loop.
            AddLeanTweenQueue(uiSprout, testTween.id);
        }
        else
        {
            ClearLeanTween(uiSprout);
        }
        
    }

    void ClearLeanTween(UISprite uiSprout)
    {
        // Cancels and removes every stored id for the given sprite. A sprite that matches none of
        // the four queues is left alone.
        int leanTweenId = 0;
        if (uiSprout == uiSeed)
        {
            while (0 < SeedLeanTweenIds.Count)
            {
                leanTweenId = SeedLeanTweenIds.Dequeue();
                ClearAnimation(leanTweenId);
            }
        }

        if (uiSprout == uiSprout00)
        {
            while (0 < Sprout00LeanTweenIds.Count)
            {
                leanTweenId = Sprout00LeanTweenIds.Dequeue();
                ClearAnimation(leanTweenId);
            }
        }

        if (uiSprout == uiSprout01)
        {
            while (0 < Sprout01LeanTweenIds.Count)
            {
                leanTweenId = Sprout01LeanTweenIds.Dequeue();
                ClearAnimation(leanTweenId);
            }
        }

        if (uiSprout == uiCorn)
        {
            while (0 < CornLeanTweenIds.Count)
            {
                leanTweenId = CornLeanTweenIds.Dequeue();
                ClearAnimation(leanTweenId);
            }
        }
    }

    void AddLeanTweenQueue(UISprite uiSprout, int leanTweenId = 0)
    {
        // The sprite is matched by reference. An unmatched sprite enqueues nothing, and its tween
        // could not be cancelled through ClearLeanTween.
        if (uiSprout == uiSeed)
        {
            SeedLeanTweenIds.Enqueue(leanTweenId);
        }

        if (uiSprout == uiSprout00)
        {
            Sprout00LeanTweenIds.Enqueue(leanTweenId);
        }

        if (uiSprout == uiSprout01)
        {
            Sprout01LeanTweenIds.Enqueue(leanTweenId);
        }

        if (uiSprout == uiCorn)
        {
            CornLeanTweenIds.Enqueue(leanTweenId);
        }
    }

    void ClearAnimation(int leanTweenId)
    {        
        LeanTween.cancel(leanTweenId);
    }

    void CornAnimation(bool isStart, UISprite uiSprout)
    {
        if (uiSprout == null)
        {
            return;
        }

        if (!uiSprout.gameObject.activeSelf)
        {
            return;
        }
        
        if (isStart)
        {
            // Restarts the corn's scale tween from the beginning when starting, and only disables
            // it when stopping.
            uiCorn.GetComponent<TweenScale>().ResetToBeginning();
            uiCorn.GetComponent<TweenScale>().enabled = true;
        }
        else
        {
            uiCorn.GetComponent<TweenScale>().enabled = false;
        }
        
        
    }

    UISprite GetUISprout(FarmState state) {

        // Empty, and any value not listed, returns null. Every caller checks for null before using
        // the sprite.
        UISprite currentSprout = uiSeed;

        if (state == FarmState.Seed) {
            currentSprout = uiSeed;
        } else if (state == FarmState.Sprout00) {
            currentSprout = uiSprout00;
        } else if (state == FarmState.Sprout01) {
            currentSprout = uiSprout01;
        } else if (state == FarmState.Corn) {
            currentSprout = uiCorn;
        } else {
            currentSprout = null;
        }

        return currentSprout;
    }
}
