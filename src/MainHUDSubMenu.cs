/*
 * Runs the HUD's expandable sub-menu column and its slide-out setting button, animating both with
 * LeanTween. It picks which buttons appear for the player's own town, for town ref 2007, or for
 * another town. Per-child tween IDs and FX attach counts are kept in arrays indexed by each
 * child's sibling index, and each tween's completion handler resets its ID to 0. Toggle drives
 * ShowSetting and ShowMenu, while AttachSubMenuFX and DetachSubMenuFX can raise a single child
 * while the column is collapsed. UpdateNewIcons sets the New badges and reports whether any is
 * lit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

public class MainHUDSubMenu : MonoBehaviour {

    public Transform menu;
    public Transform subMenu;

    private AnimationCurve subMenuTweenCurve;

    private const float SettingDuration = 0.3f;
    private const float SubMenuActiveDuration = 0.3f;
    private const float SubMenuInactiveDuration = 0.2f;

    private const float SettingDistanceX = 190f;
    private const float SettingHideDistanceX = 240f;
    private const float SubMenuChildExpandY = 140f;
    private const float SubMenuChildShrinkY = 0f;

    /// <summary>
    /// True from the start of an expand until a collapse or Hide. It decides whether a child
    /// belongs raised at 140 or lowered at 0.
    /// </summary>
    private bool isSubMenuActive = false;

    /// <summary>
    /// The requested open state, flipped by Toggle. UpdateView forces it back to false.
    /// </summary>
    private bool subMenuToggle;

    private MyAvatarData avatarData;

    /// <summary>
    /// 0 means no setting tween is running.
    /// </summary>
    private int settingTweenID;

    /// <summary>
    /// Both arrays are indexed by sub-menu child index, so subMenu may have at most this many
    /// children. A tween ID of 0 means no tween is running, and an FX count above 0 keeps that
    /// child raised and outside ShowMenu's animations.
    /// </summary>
    private const int MaxSubMenus = 10;
    private int[] subMenuTweenIDs = new int[MaxSubMenus];
    private int[] subMenuFxAttaches = new int[MaxSubMenus];

    #region Unity

	private void Awake() {
		isSubMenuActive = false;
		// The curve asset must exist at this Resources path. Its curve eases every expand tween.
		subMenuTweenCurve = (Resources.Load("AnimCurves/PopupExpandSlideV", typeof(TAnimationCurve)) as TAnimationCurve).curve;
	}

	private void OnEnable() {
		avatarData = DataManager.Instance.GetMyAvatar();
	}

    #endregion

    public bool IsActive() {
        return isSubMenuActive;
    }

	public bool IsToggleOn() {
		return subMenuToggle;
	}

	public void ShowMyTownView() {
		menu.gameObject.SetActive(true);
		GetFishKeepnetTarget().gameObject.SetActive(IsFishKeepnetEnable());
		GetRandomBoxTarget().gameObject.SetActive(IsRandomBoxEnable());
		GetStorageTarget().gameObject.SetActive(true);
		// The rose, mail and friend buttons appear only once the avatar reaches the permit level
		// from the blueprint tables.
		GetRoseTarget().gameObject.SetActive(avatarData.Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.Rose));
        GetMailBoxTarget().gameObject.SetActive(avatarData.Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.Mail));
		GetSettingTarget().parent.gameObject.SetActive(true);
        GetFriendTarget().gameObject.SetActive(avatarData.Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.TownTrip));
    }

	public void ShowResidentTownView() {
		menu.gameObject.SetActive(true);
		GetFishKeepnetTarget().gameObject.SetActive(false);
		GetRandomBoxTarget().gameObject.SetActive(false);
		GetStorageTarget().gameObject.SetActive(true);
		GetRoseTarget().gameObject.SetActive(avatarData.Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.Rose));
        GetMailBoxTarget().gameObject.SetActive(false);
        GetFriendTarget().gameObject.SetActive(avatarData.Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.TownTrip));
        GetSettingTarget().parent.gameObject.SetActive(false);
	}

	public void ShowNpcTownView() {
		menu.gameObject.SetActive(true);
		GetFishKeepnetTarget().gameObject.SetActive(false);
		GetRandomBoxTarget().gameObject.SetActive(false);
		GetStorageTarget().gameObject.SetActive(true);
		GetRoseTarget().gameObject.SetActive(false);
        GetMailBoxTarget().gameObject.SetActive(false);
        GetFriendTarget().gameObject.SetActive(avatarData.Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.TownTrip));
		GetSettingTarget().parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Chooses the view for the current location, then re-lays out the grid while keeping each
	/// child's vertical slide state.
	/// </summary>
	public void UpdateViewInPosition() {
		if (DataManager.Instance.IsInMyTown())
			ShowMyTownView();
		else if (DataManager.Instance.GetTown().TownRefID == 2007)
			ShowNpcTownView();
		else
			ShowResidentTownView();

		// Y positions are captured in child order before Reposition resets the children's local
		// positions. The loop below puts them back.
		List<float> yPositions = new List<float>();
		foreach (Transform subMenuTransform in subMenu.transform)
			yPositions.Add(subMenuTransform.localPosition.y);

		subMenu.GetComponent<UIGrid>().Reposition();

		for (int i = 0; i < subMenu.transform.childCount; i++) {
			var menuTransform = subMenu.transform.GetChild(i);
			// Children that are mid-tween or raised for FX keep their captured y. The rest are set
			// to the settled height for the current expand state, 140 or 0.
			if (subMenuTweenIDs[i] != 0 || subMenuFxAttaches[i] > 0)
				menuTransform.localPosition = new Vector3(menuTransform.localPosition.x, yPositions[i], menuTransform.localPosition.z);
			else
				menuTransform.localPosition = new Vector3(menuTransform.localPosition.x, isSubMenuActive ? SubMenuChildExpandY : 0, menuTransform.localPosition.z);
		}
	}

    public void UpdateView() {
        bool hasPlugId = !string.IsNullOrEmpty("YOUR_PLUG_CAFE_ID");
        GetPlugTarget().gameObject.SetActive(hasPlugId);
        GetFacebookTarget().gameObject.SetActive(!hasPlugId);
        GetSnsInviteTarget().gameObject.SetActive(!hasPlugId);
		// The survey button shows only when the avatar has a survey list and supports surveys. The
		// social group sits at x -93 when it shows and at -8 when it does not.
		GetSurveyTarget().gameObject.SetActive(DataManager.Instance.GetMyAvatar().SurveyList != null && DataManager.Instance.GetMyAvatar().IsSupportedSurvey());

		if (GetSurveyTarget().gameObject.activeSelf)
			GetSocialGroupTarget().gameObject.transform.localPosition = new Vector3(-93f, 0, 0);
		else
			GetSocialGroupTarget().gameObject.transform.localPosition = new Vector3(-8f, 0, 0);

        // Collapses everything instantly and clears the toggle, so the menu starts closed after a
        // refresh.
        Hide();
        subMenu.GetComponent<UIGrid>().Reposition();
        subMenuToggle = false;
    }

	public void HideSurveyButton() {
		GetSurveyTarget().gameObject.SetActive(false);
	}

	private bool IsExistNewCostume() {
		PlayerLocalData localData = DataManager.Instance.GetLocal();
		// True when any of the three new-item lists is non-null and non-empty.
		return ((localData.GetListData<int>(PlayerLocalData.Key.List_NewBodyCloth) != null && localData.GetListData<int>(PlayerLocalData.Key.List_NewBodyCloth).Count != 0)
			|| (localData.GetListData<int>(PlayerLocalData.Key.List_NewHeadAcc) != null && localData.GetListData<int>(PlayerLocalData.Key.List_NewHeadAcc).Count != 0)
			|| (localData.GetListData<int>(PlayerLocalData.Key.List_NewBodyAcc) != null && localData.GetListData<int>(PlayerLocalData.Key.List_NewBodyAcc).Count != 0)) ? true : false;
	}

	/// <summary>
	/// Sets each button's New badge and returns true if any is lit. The mail badge counts only
	/// while the mail box button is active in the hierarchy, and IsNewRandomBox applies the same
	/// check to the random box.
	/// </summary>
	public bool UpdateNewIcons() {
		List<FishKeepnet> keepnet = DataManager.Instance.GetMyAvatar().Keepnet;
        bool showFishKeepnet = keepnet == null ? false : (keepnet.Count > 0);
		bool showClothBag = IsExistNewCostume();
		bool showRandomBox = IsNewRandomBox();
		bool showMailBox = GetMailBoxTarget().gameObject.activeInHierarchy ? (avatarData.AvatarMail != null && avatarData.AvatarMail.MailList != null && avatarData.AvatarMail.MailList.Count > 0) : false;

		GetFishKeepnetTarget().Find("New").gameObject.SetActive(showFishKeepnet);
		GetClothBagTarget().Find("New").gameObject.SetActive(showClothBag);
		GetRandomBoxTarget().Find("New").gameObject.SetActive(showRandomBox);
		GetMailBoxTarget().Find("New").gameObject.SetActive(showMailBox);

		return showFishKeepnet || showClothBag || showMailBox || showRandomBox;
	}

    public void Toggle() {
        subMenuToggle = !subMenuToggle;
        ShowSetting(subMenuToggle);
        ShowMenu(subMenuToggle);

		if (subMenuToggle)
			ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-HudMenu-Expand", 0.4f);
		else
			ManagerBase<SoundManager>.Instance.PlayUI(-1, "2D-HudMenu-Shrink", 0.3f);
    }

    /// <summary>
    /// Instant collapse with no tweens. The setting button is parked at x 240, and if the column
    /// was open every child snaps to the origin with its tween cancelled. FX attach counts are left
    /// unchanged.
    /// </summary>
    public void Hide() {
        Transform settingTransform = GetSettingTarget().parent;
        settingTransform.localPosition = new Vector3(SettingHideDistanceX, settingTransform.localPosition.y, 0);
        if (settingTweenID != 0)
            LeanTween.cancel(settingTweenID);

        if (!isSubMenuActive)
            return;

        for (int i = 0; i < subMenu.childCount; i++) {
            Transform subMenuChild = subMenu.GetChild(i); ;
            subMenuChild.localPosition = new Vector3(0, 0, 0);
            if (subMenuTweenIDs[i] != 0) {
                LeanTween.cancel(subMenuTweenIDs[i]);
                subMenuTweenIDs[i] = 0;
            }
        }
        isSubMenuActive = false;
    }

    private void ShowSetting(bool active) {
		if (active)
			UpdateSettingNewIcon();

        Transform settingTransform = GetSettingTarget().parent;

        if (settingTweenID != 0)
            LeanTween.cancel(settingTweenID);
        
        if (active) {
            // The duration scales with the distance left to travel across a 380-unit span, so an
            // interrupted slide does not restart at full length. Showing from the parked x 240
            // takes 0.3 × 430 / 380 ≈ 0.34 s, and hiding from -190 takes 0.3 s.
            float targetTweenDuration = SettingDuration * (SettingDistanceX + settingTransform.localPosition.x) / (SettingDistanceX * 2);

            settingTweenID = LeanTween.moveLocalX(settingTransform.gameObject, -SettingDistanceX, targetTweenDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => {
                settingTweenID = 0;
            }).id;
        } else {
            float targetTweenDuration = SettingDuration * (SettingDistanceX - settingTransform.localPosition.x) / (SettingDistanceX * 2);

            settingTweenID = LeanTween.moveLocalX(settingTransform.gameObject, SettingHideDistanceX, targetTweenDuration).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => {
                settingTweenID = 0;
            }).id;
        }
    }

	public void UpdateSettingNewIcon() {
		// Lit while the Helpshift adapter reports unread messages.
		GetSettingTarget().Find("New").gameObject.SetActive(HelpshiftAdapter.UnreadHelpshiftMessageCount > 0);
	}

    public void ShowMenu(bool active) {
        float animationStartTimeOffset = 0;
        
        if (active) {
            isSubMenuActive = true;

            int flag = 0;
            int rand = UnityEngine.Random.Range (0, 2);
            bool progress = false;

            // Expands from the last child to the first, retargeting each child to 140 from
            // wherever it currently is. Hidden children and FX-raised children are skipped.
            for (int i = subMenu.childCount - 1; i >= 0; i--) {
                Transform child = subMenu.GetChild(i);
                if (!child.gameObject.activeSelf)
                    continue;
                if (subMenuFxAttaches[i] > 0)
                    continue;

                // Copied on each iteration so that each completion handler clears its own slot and
                // not the loop's final index.
                int index = i;
                if (subMenuTweenIDs[index] != 0) {
                    LeanTween.cancel(subMenuTweenIDs[index]);
                    subMenuTweenIDs[i] = 0;
                }

                // A child already above 120 adds no stagger delay. Otherwise the next child starts
                // 0.03 s later.
                progress = child.localPosition.y > 120f;

                SetSubMenuNormal(child);

                subMenuTweenIDs[index] = LeanTween.moveLocalY(child.gameObject, SubMenuChildExpandY, SubMenuActiveDuration).setDelay(animationStartTimeOffset).setEase(subMenuTweenCurve).setOnComplete(()=> {
                    subMenuTweenIDs[index] = 0;
                }).id;

                Transform leafFX = child.Find("LeafFX");
                // rand picks odd or even positions. With rand 1, the 2nd, 4th and later
                // even-numbered animated children get the leaf effect, and the rest have it turned
                // off. An effect that is already active is not restarted.
                if (flag % 2 == rand) {
                    if (!leafFX.gameObject.activeSelf) {
                        leafFX.gameObject.SetActive(true);
                        StartCoroutine(PlaySpriteAnimation(leafFX.GetComponent<UISpriteAnimation>()));
                    }
                } else {
                    leafFX.gameObject.SetActive(false);
                }

                flag++;
                if (!progress)
                    animationStartTimeOffset += 0.03f;

            }

            WidgetManager.Instance.HideWidget("Chat Widget");
            WidgetManager.Instance.HideWidget("Emotion Widget");
        } else {
            bool progress = false;
            // Collapses in child order with the shorter 0.2 s duration. Children already below 20
            // add no stagger delay.
            for (int i = 0; i < subMenu.childCount; i++) {
                Transform child = subMenu.GetChild(i);
                if (!child.gameObject.activeSelf)
                    continue;
                if (subMenuFxAttaches[i] > 0)
                    continue;

                int index = i;
                if (subMenuTweenIDs[index] != 0) {
                    LeanTween.cancel(subMenuTweenIDs[index]);
                    subMenuTweenIDs[index] = 0;
                }

                progress = child.localPosition.y < 20f;

                subMenuTweenIDs[index] = LeanTween.moveLocalY(child.gameObject, SubMenuChildShrinkY, SubMenuInactiveDuration).setDelay(animationStartTimeOffset).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=> {
                    subMenuTweenIDs[index] = 0;
                }).id;

                if (!progress)
                    animationStartTimeOffset += 0.03f;
            }

            isSubMenuActive = false;
        }

		// The pond message's auto button is shown only while the column is collapsed.
		if (WidgetManager.Instance.IsWidgetActive("Floating Pond Message")) {
			FloatingPondMessage widget = WidgetManager.Instance.GetWidget<FloatingPondMessage>("Floating Pond Message");
			widget.ShowAutoButton(!active);
		}
    }


    /// <summary>
    /// Reference-counted per child, so each call must be paired with a DetachSubMenuFX call. Only
    /// the first attach while the column is collapsed raises the child alone and switches it to FX
    /// mode. While the column is expanded the count is only recorded, and later ShowMenu calls skip
    /// the child.
    /// </summary>
    public void AttachSubMenuFX(Transform menuTarget) {
        int siblingIndex = menuTarget.GetSiblingIndex();
        subMenuFxAttaches[siblingIndex]++;
        if (isSubMenuActive)
            return;
            
        if (subMenuFxAttaches[siblingIndex] == 1) {
            if (subMenuTweenIDs[siblingIndex] != 0) {
                LeanTween.cancel(subMenuTweenIDs[siblingIndex]);
                subMenuTweenIDs[siblingIndex] = 0;
            }
            
            SetSubMenuFXMode(menuTarget);
            subMenuTweenIDs[siblingIndex] = LeanTween.moveLocalY(menuTarget.gameObject, SubMenuChildExpandY, SubMenuActiveDuration).setEase(subMenuTweenCurve).setOnComplete(() => {
                subMenuTweenIDs[siblingIndex] = 0;
            }).id;
        }
        
    }

    public void DetachSubMenuFX(Transform menuTarget) {
        int siblingIndex = menuTarget.GetSiblingIndex();
        // While the column is expanded, the child only returns to normal mode and stays up. When
        // the last attach is removed with the column collapsed, the child lowers after 0.5 s and
        // returns to normal mode when that tween completes.
        subMenuFxAttaches[siblingIndex]--;
        if (isSubMenuActive) {
            SetSubMenuNormal(menuTarget);
            return;
        }
            
        if (subMenuFxAttaches[siblingIndex] == 0) {
            if (subMenuTweenIDs[siblingIndex] != 0) {
                LeanTween.cancel(subMenuTweenIDs[siblingIndex]);
                subMenuTweenIDs[siblingIndex] = 0;
            }
            
            subMenuTweenIDs[siblingIndex] = LeanTween.moveLocalY(menuTarget.gameObject, SubMenuChildShrinkY, SubMenuActiveDuration).setDelay(0.5f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=> {
                subMenuTweenIDs[siblingIndex] = 0;
                SetSubMenuNormal(menuTarget);
            }).id;
        }
    }

    /// <summary>
    /// The parameter shadows the subMenu field, so here it refers to the child. The parent panel's
    /// depth is restored to its own parent panel's depth only when that panel is active, and the BG
    /// collider is re-enabled.
    /// </summary>
    private void SetSubMenuNormal(Transform subMenu) {
        UIPanel panel = subMenu.parent.GetComponent<UIPanel>();
        if (panel != null && panel.gameObject.activeSelf)
            panel.depth = panel.parentPanel.depth;

        Collider2D collider = subMenu.Find("BG").GetComponent<Collider2D>();
        if (collider != null)
            collider.enabled = true;
    }

    /// <summary>
    /// FX mode raises the panel depth to 299 and disables the BG collider.
    /// </summary>
    private void SetSubMenuFXMode(Transform subMenu) {
        UIPanel panel = subMenu.parent.GetComponent<UIPanel>();
        if (panel != null) {
            panel.depth = 299;
        }

        Collider2D collider = subMenu.Find("BG").GetComponent<Collider2D>();
        if (collider != null) {
            collider.enabled = false;
        }
    }

	#region Menu

	public Transform GetFishKeepnetTarget() {
		return subMenu.Find("1-FishKeepnet");
	}

	public Transform GetRandomBoxTarget() {
		return subMenu.Find("2-RandomBox");
	}

	public Transform GetRoseTarget() {
		return subMenu.Find("3-Rose");
	}

    public Transform GetMailBoxTarget() {
        return subMenu.Find("4-MailBox");
    }

	public Transform GetStorageTarget() {
		return subMenu.Find("6-Storage");
	}

	public Transform GetClothBagTarget() {
		return subMenu.Find("7-ClothBag");
	}

    public Transform GetFriendTarget() {
        return subMenu.Find("A-Friend");
    }


    public Transform GetSettingTarget() {
		return transform.Find("RBSafe/H/H/Setting");
	}

	public Transform GetSurveyTarget() {
		return transform.Find("RBSafe/H/H/Survey");
	}

	public Transform GetSocialGroupTarget() {
		return transform.Find("RBSafe/H/H/Socials");
	}

	public Transform GetPlugTarget() {
		return transform.Find("RBSafe/H/H/Socials/Plug");
	}

	public Transform GetFacebookTarget() {
		return transform.Find("RBSafe/H/H/Socials/Facebook");
	}

	public Transform GetSnsInviteTarget() {
		return transform.Find("RBSafe/H/H/Socials/SnsInvite");
	}

	#endregion

	#region FX

	public void PlayStorageFX() {
		Transform menu = GetStorageTarget();
		if (!menu.gameObject.activeSelf)
			return;

		Transform fx = menu.Find("FX");
		fx.gameObject.SetActive(true);
		StartCoroutine(PlaySpriteAnimation(fx.GetComponent<UISpriteAnimation>()));
	}

	public void PlayEquipmentFX() {
		Transform menu = GetClothBagTarget();
		if (!menu.gameObject.activeSelf)
			return;
		
		Transform fx = menu.Find("FX");
		fx.gameObject.SetActive(true);
		StartCoroutine(PlaySpriteAnimation(fx.GetComponent<UISpriteAnimation>()));
	}

	/// <summary>
	/// Polls each frame until the animation stops, then deactivates the effect object. Callers
	/// reactivate it before each play.
	/// </summary>
	private IEnumerator PlaySpriteAnimation (UISpriteAnimation anim) {
		anim.Play();

		while (anim.isPlaying)
			yield return null;

		anim.gameObject.SetActive(false);
	}

	#endregion

	private bool IsRandomBoxEnable() {
		// Enabled when a random box is open or when the ticket lookup for the random box type
		// returns more than 0.
		if (avatarData.RandomBox != null && avatarData.RandomBox.State == RandomBoxState.Open)
			return true;
		if (avatarData.Ticket != null && avatarData.Ticket.FindItemByRefType(TicketType.RandomBox) > 0)
			return true;

		return false;
	}

	private bool IsFishKeepnetEnable() {
		// Keepnet is null-checked here, as in UpdateNewIcons.
		return avatarData.Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.Fishing) && avatarData.Keepnet != null && avatarData.Keepnet.Count > 0;
	}

	private bool IsNewRandomBox() {
		// No badge while the button is hidden. Otherwise the badge is lit by an open box whose
		// ExpireAt has already passed, or by a new-ticket timestamp later than the last menu open.
		if (!GetRandomBoxTarget().gameObject.activeInHierarchy)
			return false;
		if (avatarData.RandomBox != null && avatarData.RandomBox.State == RandomBoxState.Open && avatarData.RandomBox.ExpireAt < NetworkManager.Instance.Now)
			return true;

		System.DateTime newTicket = DataManager.Instance.GetLocal().GetTimeData(PlayerLocalData.Key.Timestamp_NewRandomTicket);
		System.DateTime openMenu = DataManager.Instance.GetLocal().GetTimeData(PlayerLocalData.Key.Timestamp_RandomMenuOpen);
		if (newTicket > openMenu)
			return true;

		return false;
	}
}
