/*
 * Drives the popup for a single specialty maker, showing its product, production countdown, any
 * bonus event and the hander state. It sends the accept, deny, hand, target-type and upgrade
 * requests. OnUpdateView reloads the maker data and picks among the setting, progress, waiting and
 * tip panels depending on whether the player is in their own town and whether a hander is assigned
 * and has accepted; it then calls UpdateItemView. UpdateItemView restarts all coroutines: the
 * countdown, the bonus timer and the looping effects started by MakerEffect. isRequestLock blocks
 * repeat requests until the next OnUpdateView, and the friend-only toggle is sent only when the
 * popup closes.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class SpecialtyWidget : PopupBaseType1
{
    /// <summary>
    /// Identifies the maker for the DataManager lookups and for every request sent from here.
    /// </summary>
    public int specialtyMakerNo;

    private Transform setView;
    private Transform progressView;
    private Transform waitingView;
    private Transform tipView;

    private SpecialtyMakerData specialtyData;

    /// <summary>
    /// Set by the accept, deny and hand actions and cleared only in OnUpdateView, which their
    /// OnLive callbacks run after a response.
    /// </summary>
    private bool isRequestLock;
    /// <summary>
    /// oldFriendOnly holds the value loaded in OnUpdateView, and isFriendOnly holds the locally
    /// toggled value; OnClickClose sends a change only when the two differ.
    /// </summary>
    private bool oldFriendOnly;
    private bool isFriendOnly;

    /// <summary>
    /// Set once the finish time has passed; the looping effects stop at the start of their next
    /// cycle after it becomes true.
    /// </summary>
    private bool timeOver;
    /// <summary>
    /// Id of the LeanTween started by PlayMLemurEffect, kept so OnEndShrink can cancel it; 0 means
    /// no tween has been started.
    /// </summary>
    private int lemurTweenID;
    /// <summary>
    /// Full icon height, cached on the first PlayIconEffect run; 0 means it has not been read yet.
    /// </summary>
    private int iconDefaultHeight;

    protected override void Start()
    {
        SetupViewTransform(transform.Find("Child"));
        setView = viewTransform.Find("Inner/Setting");
        progressView = viewTransform.Find("Inner/Progress");
        waitingView = viewTransform.Find("Inner/Waiting");
        tipView = viewTransform.Find("Inner/Tip");
    }

    protected override void OnEndShrink()
    {
        if (lemurTweenID != 0)
        {
            LeanTween.cancel(lemurTweenID);
        }
    }

    protected override void OnUpdateView()
    {
        isRequestLock = false;

        specialtyData = DataManager.Instance.GetSpecialtyMaker(specialtyMakerNo);
        // With no maker data, nothing is refreshed and the previous content stays on screen.
        if (specialtyData == null)
            return;

        //Title Update
        WidgetTitle title = viewTransform.Find("Title/WidgetTitle").GetComponent<WidgetTitle>();
        title.SetString(specialtyData.SpecialtyMakerRef.L10N().ExtName);

        viewTransform.Find("Level/Icon/Label").GetComponent<UILabel>().text =
            specialtyData.SpecialtyMakerRef.Grade.ToString();

        // check upgrade button visibility
        var specTable = BlueprintStorage.Instance.Tables.Specialty;
        bool nextLevelExistence = false;
        // Scans every Specialty record in order; any record in the same group with a higher grade
        // counts, not only the next grade.
        foreach (var spec in specTable.Records)
        {
            if (spec.Value.GroupID == specialtyData.SpecialtyMakerRef.GroupID &&
                    spec.Value.Grade > specialtyData.SpecialtyMakerRef.Grade)
            {
                nextLevelExistence = true;
                break;
            }
        }

        // Tests the Friend bit of the target-type flags; a stored type of Any with Friend set
        // gives a non-zero AND, so both flags become true.
        oldFriendOnly = isFriendOnly = ((int)(specialtyData.HanderTargetType) & (int)SpecialtyMakerHanderTargetType.Friend) != 0;

        if (DataManager.Instance.IsInMyTown())
        {
            tipView.gameObject.SetActive(false);
            setView.Find("Friend/Box/Check").gameObject.SetActive(oldFriendOnly);

            // Exactly one of these three panels shows: no hander gives the setting panel, an
            // accepted hander the progress panel, and a pending hander the waiting panel.
            setView.gameObject.SetActive(specialtyData.HanderId == 0);
            progressView.gameObject.SetActive(specialtyData.HanderId != 0 &&
                    specialtyData.HanderAccept);
            waitingView.gameObject.SetActive(specialtyData.HanderId != 0 &&
                    !specialtyData.HanderAccept);
            // The upgrade is offered only while no hander is assigned and a higher grade exists.
            transform.Find("Child/Upgrade").gameObject.SetActive(specialtyData.HanderId == 0 &&
                    nextLevelExistence);

            if (specialtyData.HanderId != 0)
            {
                if (!specialtyData.HanderAccept)
                {
                    waitingView.Find("Free").gameObject.SetActive(true);
                    // The blank profile placeholder stays until the thumbnail download replaces
                    // it; a null response keeps the placeholder.
                    waitingView.Find("Icon").GetComponent<UITexture>().mainTexture =
                        ResourceHelper.GetMiscTexture("BlankProfile");

                    GameManager.Tools.DownloadProfileThumbnail(specialtyData.HanderId,
                        GOAction<Texture2D>.New(waitingView.gameObject).OnLive(delegate (Texture2D response)
                        {
                            if (response != null)
                            {
                                waitingView.Find("Icon").GetComponent<UITexture>().mainTexture = response;
                            }
                        })
                    );
                }
                else
                {
                    progressView.Find("Icon").GetComponent<UITexture>().mainTexture =
                        ResourceHelper.GetMiscTexture("BlankProfile");

                    GameManager.Tools.DownloadProfileThumbnail(specialtyData.HanderId,
                        GOAction<Texture2D>.New(progressView.gameObject).OnLive(delegate (Texture2D response)
                        {
                            if (response != null)
                            {
                                progressView.Find("Icon").GetComponent<UITexture>().mainTexture = response;
                            }
                        })
                    );
                    progressView.Find("Label").GetComponent<UILabel>().text =
                        StringUtil.GetUIString("Specialty_Progress_Hand");
                }
            }
        }
        else    // in your neighbor town
        {
            // In a neighbor town the tip appears only when no hander is assigned, and the setting,
            // waiting and upgrade parts are always hidden.
            tipView.gameObject.SetActive(specialtyData.HanderId == 0);

            setView.gameObject.SetActive(false);
            waitingView.gameObject.SetActive(false);
            progressView.gameObject.SetActive(specialtyData.HanderId != 0);
            transform.Find("Child/Upgrade").gameObject.SetActive(false);

            if (specialtyData.HanderId == 0)
            {
                bool isFollowing = (DataManager.Instance.GetTown().AvatarRelation & AvatarRelation.Follower) != 0;
                // A friend-only maker accepts a hand only from a visitor whose relation has the
                // Follower bit; otherwise the hand button is disabled and the explanation text is
                // shown.
                if (oldFriendOnly && !isFollowing)
                {
                    tipView.Find("Label").GetComponent<UILabel>().text = StringUtil.GetUIString("Specialty_Possible_Friend");
                    tipView.Find("Hand").GetComponent<TButtonEnabler>().enableButton = false;
                }
                else
                {
                    tipView.Find("Label").GetComponent<UILabel>().text = StringUtil.GetUIString("Specialty_Tip_Desc");
                    tipView.Find("Hand").GetComponent<TButtonEnabler>().enableButton = true;
                }
            }
            else
            {
                progressView.Find("Icon").GetComponent<UITexture>().mainTexture =
                    ResourceHelper.GetMiscTexture("BlankProfile");

                GameManager.Tools.DownloadProfileThumbnail(specialtyData.HanderId,
                    GOAction<Texture2D>.New(progressView.gameObject).OnLive(delegate (Texture2D response)
                    {
                        if (response != null)
                        {
                            progressView.transform.Find("Icon").GetComponent<UITexture>().mainTexture = response;
                        }
                    })
                );

                // Here the progress panel also serves as the waiting view, and only its label
                // changes.
                if (specialtyData.HanderAccept)
                {
                    progressView.Find("Label").GetComponent<UILabel>().text =
                        StringUtil.GetUIString("Specialty_Progress_Hand");
                }
                else
                {
                    progressView.Find("Label").GetComponent<UILabel>().text =
                        StringUtil.GetUIString("Specialty_Waiting_Hand");
                }
            }
        }

        UpdateItemView();
    }

    private void UpdateItemView()
    {
        // Stops the countdown, bonus timer and effect loops from an earlier call so none of them
        // runs twice; this includes UpdateBuffTimer when it calls this method.
        this.StopAllCoroutines();

        //Item View Update
        viewTransform.Find("UpPanel/Item/Icon").GetComponent<UITexture>().mainTexture =
            ResourceHelper.GetStuffIconTextureById(specialtyData.ProductRef);
        viewTransform.Find("UpPanel/Item/IconB").GetComponent<UITexture>().mainTexture =
            ResourceHelper.GetStuffIconTextureById(specialtyData.ProductRef);

        SpecialtyBonusEvent bonusEvent = null;
        // Exists stops at the first match, so bonusEvent holds the matching event whenever this is
        // true; if nothing matches, the branch that would read it is skipped.
        if (DataManager.Instance.GetMyAvatar().SpecialtyBonusEvent.Exists(delegate (SpecialtyBonusEvent obj) {
            bonusEvent = obj;
            return obj.GroupRef == specialtyData.SpecialtyMakerRef.GroupID;
        }))
        {
            // The bonus counts as active only strictly between StartAt and EndAt; otherwise the
            // badge and description are hidden.
            if (bonusEvent.EndAt > NetworkManager.Instance.Now && bonusEvent.StartAt < NetworkManager.Instance.Now)
            {
                viewTransform.Find("UpPanel/Item/Bonus").gameObject.SetActive(true);
                viewTransform.Find("UpPanel/BonusDesc").gameObject.SetActive(true);
                StartCoroutine(UpdateBuffTimer(bonusEvent.EndAt));
            } else {
                viewTransform.Find("UpPanel/Item/Bonus").gameObject.SetActive(false);
                viewTransform.Find("UpPanel/BonusDesc").gameObject.SetActive(false);
            }

        } else {
            viewTransform.Find("UpPanel/Item/Bonus").gameObject.SetActive(false);
            viewTransform.Find("UpPanel/BonusDesc").gameObject.SetActive(false);
        }

        if (specialtyData.FinishAt > NetworkManager.Instance.Now)
        {
            // timeOver decides whether the effect loops started by MakerEffect keep cycling.
            timeOver = false;
            StartCoroutine(UpdateTimer());
        }
        else
        {
            timeOver = true;
            viewTransform.Find("UpPanel/Item/Time").Find("Label").GetComponent<UILabel>().text =
                    StringUtil.GetUIString("BTN_Complete");
        }

        MakerEffect();
    }

    private IEnumerator UpdateTimer()
    {
        UILabel timeLabel = viewTransform.Find("UpPanel/Item/Time/Label").GetComponent<UILabel>();
        while (true)
        {
            // Recomputed from server time every realtime second; at zero the popup closes through
            // OnClickClose, which also stops this coroutine.
            TimeSpan spTime = specialtyData.FinishAt - NetworkManager.Instance.Now;
            if (spTime <= TimeSpan.Zero)
            {
                timeOver = true;
                OnClickClose();
                yield break;
            }
            timeLabel.text = StringUtil.GetFullTimeSpanString(spTime);

            // WaitForSecondsRealtime keeps ticking whatever Time.timeScale is set to.
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    private IEnumerator UpdateBuffTimer(DateTime endAt)
    {
        UILabel timeLabel = viewTransform.Find("UpPanel/BonusDesc/1/Label").GetComponent<UILabel>();
        while (true) {
            TimeSpan spTime = endAt - NetworkManager.Instance.Now;
            if (spTime <= TimeSpan.Zero) {
                // When the bonus ends, UpdateItemView rebuilds the item view, which hides the
                // bonus parts.
                UpdateItemView();
                yield break;
            }
            timeLabel.text = StringUtil.GetShortTimeSpanString(spTime);
            yield return new WaitForSecondsRealtime(1f);
        }
    }

    public void OnPressItemSlot(GameObject slot)
    {
        if (specialtyData == null)
            return;

        (WidgetManager.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem)
            .UpdateView(specialtyData.SpecialtyMakerRef.Stuff.ItemRef,
                    slot.transform, StorageType.Stuff
            );
    }

    public void OnReleaseItemSlot(GameObject slot)
    {
        // Both release and drag-out hide the tooltip that OnPressItemSlot opened.
        WidgetManager.Instance.HideWidget("Tooltip Storage Item");
    }

    public void OnDragOutItemSlot(GameObject slot)
    {
        WidgetManager.Instance.HideWidget("Tooltip Storage Item");
    }

    public void OnToggleFriendOnly()
    {
        // bOn is the opposite of the current local value; if the check mark already shows that
        // state, nothing changes.
        bool bOn = !isFriendOnly;
        if (bOn == setView.Find("Friend/Box/Check").gameObject.activeSelf)
            return;

        setView.Find("Friend/Box/Check").gameObject.SetActive(bOn);
        isFriendOnly = bOn;
    }

    public void OnClickAccept()
    {
        if (!IsExpanded())
            return;

        if (isRequestLock)
            return;
        isRequestLock = true;

        // Sends the accept answer; on success OnUpdateView reloads the view and clears the lock.
        NetworkHelper.SendSpecialtyMakerHanderConfirm(
            specialtyMakerNo,
            specialtyData.SpecialtyMakerRef.ID,
            specialtyData.HanderId,
            true,
            GOAction.New(gameObject).OnLive(delegate
            {
                OnUpdateView();
            })
        );
    }

    public void OnClickDeny()
    {
        if (!IsExpanded())
            return;

        if (isRequestLock)
            return;
        isRequestLock = true;

        NetworkHelper.SendSpecialtyMakerHanderConfirm(
            specialtyMakerNo,
            specialtyData.SpecialtyMakerRef.ID,
            specialtyData.HanderId,
            false,
            GOAction.New(gameObject).OnLive(delegate
            {
                OnUpdateView();
            })
        );
    }

    public void OnClickHand()
    {
        if (!IsExpanded())
            return;

        if (isRequestLock)
            return;

        // A finished product has to be collected first, so no hand request is sent.
        if (specialtyData.FinishAt <= NetworkManager.Instance.Now)
        {
            WidgetManager.Instance.Alert(AlertMessageType.Info, "Specialty_Not_Collected");
            return;
        }

        var myAvatar = DataManager.Instance.GetMyAvatar();

        // With no hands left, nothing happens in tutorial mode or while a hud tip is already
        // shown; otherwise the popup closes and the specialty hud tip opens.
        if (myAvatar.MyHandInfo.HandCount == 0)
        {
            // you have no remaining hands
            if (UIManager.Instance.IsTutorialMode())
                return;

            if (UIManager.Instance.IsActiveHudTips())
                return;

            OnClickClose();

            WidgetManager.Instance.ShowWidget("Hudtip Specialty");
            return;
        }

        isRequestLock = true;

        // Friend-only makers refuse non-followers here as well as through the disabled tip button.
        bool isFollowing = (DataManager.Instance.GetTown().AvatarRelation & AvatarRelation.Follower) != 0;
        if (oldFriendOnly && !isFollowing)
            return;

        NetworkHelper.SendSpecialtyMakerHand(
            specialtyMakerNo,
            specialtyData.SpecialtyMakerRef.ID,
            GOAction.New(gameObject).OnLive(delegate
            {
                OnUpdateView();
            })
        );
    }

    public void OnClickClose()
    {
        this.StopAllCoroutines();

        // The target type is sent only from the player's own town and only when it was toggled
        // away from the loaded value; it is Any, with Friend added for friend-only.
        if (DataManager.Instance.IsInMyTown() && isFriendOnly != oldFriendOnly)
        {
            // request target type change
            SpecialtyMakerHanderTargetType type = SpecialtyMakerHanderTargetType.Any;
            if (isFriendOnly)
                type |= SpecialtyMakerHanderTargetType.Friend;
            NetworkHelper.SendSpecialtyMakerHanderTarget(specialtyMakerNo, type);
        }

        UIManager.Instance.ChangeToBasicState();
    }

    public void OnClickUpgrade()
    {
        // The setup callback copies specialtyMakerNo into the upgrade widget, which uses it to
        // look up the same maker.
        UIManager.Instance.ChangeState(new UIStateGUIView(
            "Specialty Upgrade Widget",
            GUIViewOption.Default,
            delegate (WidgetBase obj)
            {
                SpecialtyUpgradeWidget widget = obj as SpecialtyUpgradeWidget;
                widget.specialtyMakerNo = specialtyMakerNo;
            }
        ));
    }

    void OnNavigateBack()
    {
        // Back navigation closes the same way as the close button, so a pending friend-only change
        // is still sent.
        OnClickClose();
    }

    private void MakerEffect()
    {
        if (!DataManager.Instance.IsInMyTown())
        {//neighbor town
            // In a neighbor town the effects run only when a hander has accepted, and the maker's
            // scale tween stays off in every case.
            if (specialtyData.HanderId == 0 || !specialtyData.HanderAccept)
            {
                viewTransform.Find("Images/Maker").GetComponent<TweenScale>().enabled = false;
                return;
            }

            StartCoroutine(PlayIconEffect());
            StartCoroutine(PlayIconSideEffect());
            StartCoroutine(PlayDotEffect());
            StartCoroutine(PlayBottomEffect());
            StartCoroutine(PlayMLemurEffect());
            viewTransform.Find("Images/Maker").GetComponent<TweenScale>().enabled = false;

        }
        else
        {//my town
            // In the player's own town the effects always play and the scale tween is enabled.
            StartCoroutine(PlayIconEffect());
            StartCoroutine(PlayIconSideEffect());
            StartCoroutine(PlayDotEffect());
            StartCoroutine(PlayBottomEffect());
            StartCoroutine(PlayMLemurEffect());
            viewTransform.Find("Images/Maker").GetComponent<TweenScale>().enabled = true;

        }
    }
    private IEnumerator PlayIconEffect()//beaker
    {
        // Fills the product icon upward from the bottom, once per UpdateItemView call.
        var iconFTex = viewTransform.Find("UpPanel/Item/Icon").GetComponent<UITexture>();
        float uvHeight = 0f;
        // The full height is read once, before any run has shrunk the icon.
        if (iconDefaultHeight == 0)
            iconDefaultHeight = iconFTex.height;
        int defaultHeight = iconDefaultHeight;

        while (true)
        {
            // At 0.03 per 0.1s step, it takes about 34 steps (about 3.4s) to reach 1; the full
            // image and position are then restored and the effect ends.
            uvHeight += 0.03f;
            if (uvHeight >= 1f)
            {
                iconFTex.uvRect = new Rect(0, 0, 1, 1);
                iconFTex.height = defaultHeight;
                iconFTex.transform.localPosition = new Vector3(0, 0);
                yield break;
            }
            iconFTex.uvRect = new Rect(0, 0, 1, uvHeight);

            iconFTex.height = Mathf.FloorToInt(defaultHeight * uvHeight);
            // Keeps the bottom edge fixed while the icon grows: with defaultHeight 100 and
            // uvHeight 0.3, the height is 30 and y is -(0.7)*50 = -35; defaultHeight/2 is integer
            // division.
            iconFTex.transform.localPosition = new Vector3(0, (float)-(1 - uvHeight) * (defaultHeight / 2), 0);
            yield return new WaitForSeconds(0.1f);
        }
    }
    private IEnumerator PlayIconSideEffect()//side
    {
        var view = viewTransform.Find("Images/IconSide");
        while (true)
        {
            if (timeOver)
                yield break;

            // Side pieces switch on in the order 2, 1, 0, then off in the same order, 0.3s apart,
            // giving a 1.8s cycle; timeOver is checked only between cycles.
            for (int i = 2; i >= 0; i--)
            {
                yield return new WaitForSeconds(0.3f);
                view.Find(i.ToString()).gameObject.SetActive(true);
            }
            for (int i = 2; i >= 0; i--)
            {
                yield return new WaitForSeconds(0.3f);
                view.Find(i.ToString()).gameObject.SetActive(false);
            }
        }
    }
    private IEnumerator PlayDotEffect()//dot
    {
        var view = viewTransform.Find("Images/Dot");
        while (true)
        {
            if (timeOver)
                yield break;

            // Dots switch on 0, 1, 2 and then off in the same order, 0.25s apart, giving a 1.5s
            // cycle.
            for (int i = 0; i <= 2; i++)
            {
                yield return new WaitForSeconds(0.25f);
                view.Find(i.ToString()).gameObject.SetActive(true);
            }
            for (int i = 0; i <= 2; i++)
            {
                yield return new WaitForSeconds(0.25f);
                view.Find(i.ToString()).gameObject.SetActive(false);
            }
        }
    }
    private IEnumerator PlayBottomEffect()//bottom
    {
        var view = viewTransform.Find("Images/Bottom");
        while (true)
        {
            if (timeOver)
                yield break;

            // All three bottom pieces blink together, 0.35s on and 0.35s off.
            for (int i = 0; i <= 2; i++)
            {
                view.Find(i.ToString()).gameObject.SetActive(true);
            }
            yield return new WaitForSeconds(0.35f);
            for (int i = 0; i <= 2; i++)
            {
                view.Find(i.ToString()).gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(0.35f);
        }
    }

    private IEnumerator PlayMLemurEffect()//lemur
    {
        Transform view = viewTransform.Find("Images/Lemur");
        // Moves the lemur to local x 240 over 0.9s with ease-in-out-back; the coroutine ends at
        // once, and only the tween id is kept.
        lemurTweenID = LeanTween.moveLocalX(view.gameObject, 240, 0.9f).setEase(LeanTweenType.easeInOutBack).id;
        yield break;
    }

    public void OnClickUserIcon()
    {
        // Opens the hander's avatar info; nothing happens when no hander is assigned.
        if (specialtyData.HanderId != 0)
        {
            WidgetManager.Instance.ShowAvatarInfo(specialtyData.HanderId, false, true);
        }
    }
}
