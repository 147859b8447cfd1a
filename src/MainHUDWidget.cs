/*
 * Drives the main in-game HUD. It caches its child HUD widgets and picks one of three layouts:
 * your own town, a town whose ID is -1, or another resident's town. It also slides HUD regions on
 * and off screen with LeanTween. World events and the static setters only raise dirty flags, and
 * Update consumes them once per frame: a full UpdateView when the view flag is set, otherwise only
 * the lighter new-icon and sub-menu refreshes. Each animated region is a HUDAnimTarget index into
 * parallel arrays of shrink/expand positions, durations, easings and running tween IDs. A deco-FX
 * attach counter raises the left-bottom panel and blocks deco, prop-store and back-to-town clicks
 * while above zero.
 */
using System;
using System.Collections;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// Registered with WorldEventManager as an EventListener from Awake to OnDestroy, so OnMessage runs
/// for world events during that span.
/// </summary>
public class MainHUDWidget : WidgetBase, EventListener
{
	/// <summary>
	/// Static so SetDirtyView works without an instance reference; cleared only at the end of
	/// UpdateView.
	/// </summary>
	static private bool dirtyView = false;
	// Child widgets

	private MainHUDStats        hudStats;
	private MainHUDMoney        hudMoney;
	private MainHUDLSideMenu    hudLSideMenu;
	private MainHUDTopMenu      hudTopMenu;
	private MainHUDRSideMenu    hudRSideMenu;
	private MainHUDSubMenu      hudSubMenu;
	private MainHUDEventMenu    hudEventMenu;

	//------------------------------------------------------------
	// members

	private const int           DefauleFameRef = 1;

	/// <summary>
	/// Exactly one of these two profile roots is active at a time: profile in your own town,
	/// residentProfile elsewhere (see UpdateAvatarPic).
	/// </summary>
	public Transform            profile;
	public Transform            residentProfile;

	// cache objects
	private MyAvatarData        avatarData;
	/// <summary>
	/// Filled by CacheInfo, which runs only from Awake here; ExpandB and ExpandL do nothing while
	/// townData is null.
	/// </summary>
	private TownData            townData;

	// dirty flag
	static private bool         dirtyNewIcon = false;
	/// <summary>
	/// Static like dirtyView; Update handles it only on frames where no full view rebuild runs.
	/// </summary>
	static private bool         dirtySubMenu = false;
	/// <summary>
	/// Set in Awake and cleared once the point-icon flip has played or no point target is visible;
	/// checked when the LTHoriz expand tween completes.
	/// </summary>
	private bool                dirtyPointIcon = false;

	// network
	private bool                isNetworkLow = false;

	// hud on/off status
	private bool                hudEnabled = false;

	/// <summary>
	/// Sprite names for the Relation sprite in UpdateResidentInfo: myFollow when only Follower is
	/// set, myFriend when only Friend is set, weFriend when both are.
	/// </summary>
	private const string        myFollow = "Frd_02You";
	private const string        myFriend = "Frd_03I";
	private const string        weFriend = "Frd_04We";

	//------------------------------------------------------------
	// HUD top animation

	// Animate targets
	private enum HUDAnimTarget
	{
		/// <summary>
		/// Each value is cast to int and used as an index into hudAnimTargetToTAnchorSide,
		/// hudShrinkPositions, hudExpandPositions, the time and tween arrays and hudTweenIDs.
		/// Reordering or inserting members shifts every lookup, so the arrays must change in step.
		/// </summary>
		LTVert,
		LTHoriz,
		LTHButton,
		RT,
		LB,
		RBSafe,
		RBUnsafe,
		T,
		B,
		L,
		RSafe,
		RUnsafe
	}
	// Anchor side for each animate target to adjust with safe area offset
	private TAnchor.Side[] hudAnimTargetToTAnchorSide =
	{
		TAnchor.Side.Top, 
		TAnchor.Side.Left, 
		TAnchor.Side.Left, 
		TAnchor.Side.Top, 
		TAnchor.Side.Left, 
		TAnchor.Side.Right, 
		TAnchor.Side.Right, 
		TAnchor.Side.Top, 
		TAnchor.Side.Bottom, 
		TAnchor.Side.Left, 
		TAnchor.Side.Right, 
		TAnchor.Side.Right
	};

	/// <summary>
	/// Expanded local positions per target. Every entry reached by a HUDAnimTarget index is
	/// Vector2.zero, so an expanded region sits at its parent's origin. AdjustExpandPosition
	/// returns these without any safe-area change.
	/// </summary>
	private Vector2[] hudExpandPositions =
	{
		Vector2.zero, 
		Vector2.zero, 
		Vector2.zero, 
		Vector2.zero, 
		Vector2.zero, 
		Vector2.zero, 
		Vector2.zero, 
		Vector2.zero, 
		Vector2.zero, 
		Vector2.zero, 
		Vector2.zero, 
		Vector2.zero, 
		new Vector2(340, -100)
	};
	/// <summary>
	/// Full-travel durations in seconds. ExpandHUD and ShrinkHUD scale them down by how much of the
	/// path is left to travel.
	/// </summary>
	private float[] hudExpandTimes = { 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f };
	private LeanTweenType[] hudExpandTweens = { 
		LeanTweenType.linear, 
		LeanTweenType.linear, 
		LeanTweenType.linear, 
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear
	};

	/// <summary>
	/// Off-screen local positions per target, for example (0, 100) pushes LTVert up and (-300, 0)
	/// pushes LTHoriz left. AdjustShrinkPosition subtracts the safe-area offset of the target's
	/// anchor side before use.
	/// </summary>
	private Vector2[] hudShrinkPositions =
	{
		new Vector2(0, 100),    
		new Vector2(-300, 0),
		new Vector2(-300, 0),
		new Vector2(0, 100),
		new Vector2(-300, 0),
		new Vector2(200, 0),
		new Vector2(200, 0),
		new Vector2(0, 100),
		new Vector2(0, -100),
		new Vector2(-200, 0),
		new Vector2(380, 0),
		new Vector2(380, 0),
		new Vector2(20, -100)
	};
	private float[] hudShrinkTimes = { 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f };
	private LeanTweenType[] hudShrinkTweens = { 
		LeanTweenType.linear, 
		LeanTweenType.linear, 
		LeanTweenType.linear, 
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear,
		LeanTweenType.linear
	};
	/// <summary>
	/// Unique LeanTween id of the running move per target, with 0 meaning none. It is cancelled
	/// before a new move starts and reset to 0 by each tween's completion callback.
	/// </summary>
	private int[] hudTweenIDs = new int[13];

	//------------------------------------------------------------
	// For FX when move by deco

	private bool lbActive = false;
	/// <summary>
	/// Id of the running alpha tween on the DecoFX panel, 0 when idle; lets fade-in and fade-out
	/// cancel each other.
	/// </summary>
	private int  decoTweenID = 0;
	/// <summary>
	/// Nesting counter for AttachDecoFX/DetachDecoFX; IsDecoFXMode is true while it is above zero,
	/// and only the 0→1 and 1→0 transitions do visual work.
	/// </summary>
	private int  decoFxAttachCount = 0;

	//------------------------------------------------------------
	// Init

	protected override void Awake()
	{
		// Base setup runs first so WidgetBase state exists before this widget registers or touches
		// children.
		base.Awake();

		// Paired with RemoveEventListener in OnDestroy; from here OnMessage can raise dirty flags.
		ManagerBase<WorldEventManager>.Instance.AddEventListener(this);

		// Cache child widget instance

		hudStats        = GetComponentInChildren<MainHUDStats>(true);
		hudMoney        = GetComponentInChildren<MainHUDMoney>(true);
		hudLSideMenu    = GetComponentInChildren<MainHUDLSideMenu>(true);
		hudTopMenu      = GetComponentInChildren<MainHUDTopMenu>(true);
		hudRSideMenu    = GetComponentInChildren<MainHUDRSideMenu>(true);
		hudSubMenu      = GetComponentInChildren<MainHUDSubMenu>(true);
		hudEventMenu    = GetComponentInChildren<MainHUDEventMenu>(true);

		// Caches avatar and town references before anything reads avatarData or townData.
		CacheInfo();

		// Snaps every region to its shrink position and deactivates it with no tween, so the HUD
		// starts hidden. SetDirtyView then makes the first enabled Update build the layout;
		// expanding the regions is left to callers of the Expand methods.
		HideAll();
		SetDirtyView();
		// Arms the one-time point-icon flip for the first completed LTHoriz expand.
		dirtyPointIcon = true;
		hudEnabled = true;
	}

	//------------------------------------------------------------
	// Getter

	public MainHUDTopMenu GetTopMenu()
	{
		return hudTopMenu;
	}
	public MainHUDRSideMenu GetRSideMenu()
	{
		return hudRSideMenu;
	}
	public MainHUDSubMenu GetSubMenu()
	{
		return hudSubMenu;
	}
	public MainHUDStats GetStats()
	{
		return hudStats;
	}
	public MainHUDMoney GetMoney()
	{
		return hudMoney;
	}
	public MainHUDLSideMenu GetLSideMenu()
	{
		return hudLSideMenu;
	}
	public MainHUDEventMenu GetEventMenu()
	{
		return hudEventMenu;
	}

	/// <summary>
	/// Toggles only the child Behaviours (stopping their per-frame callbacks) without hiding their
	/// objects. It also sets hudEnabled, which makes Update skip all dirty-flag work while the
	/// scene is changing.
	/// </summary>
	private void SetHUDComponentsEnabled(bool enabled)
	{
		hudStats.enabled        = enabled;
		hudMoney.enabled        = enabled;
		hudLSideMenu.enabled    = enabled;
		hudTopMenu.enabled      = enabled;
		hudRSideMenu.enabled    = enabled;
		hudSubMenu.enabled      = enabled;
		hudEventMenu.enabled    = enabled;
		hudEnabled              = enabled;
	}

	//------------------------------------------------------------
	// dirty flag interfaces

	static public void SetDirtyView()
	{
		// These static setters defer the work: the flags are consumed by the next Update of a HUD
		// whose hudEnabled is true.
		MainHUDWidget.dirtyView = true;
	}
	static public void SetDirtyNewIcon()
	{
		MainHUDWidget.dirtyNewIcon = true;
	}
	static public void SetDirtySubMenu()
	{
		MainHUDWidget.dirtySubMenu = true;
	}

	//------------------------------------------------------------
	// Cache all info

	private void CacheInfo()
	{
		// Stores the objects returned by DataManager; later reads such as avatarData.Level see
		// whatever those objects hold at that time.
		avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();
		townData = ManagerBase<DataManager>.Instance.GetTown();
	}

	private void OnEnable()
	{
	}

	//------------------------------------------------------------
	// Release components

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Unregisters so the manager stops delivering events to a destroyed widget.
		ManagerBase<WorldEventManager>.Instance.RemoveEventListener(this);
	}

	//------------------------------------------------------------
	// Update view differently according to the updated maps and npcs

	private void UpdateView()
	{
		// Own town is tested first, so the town-ID -1 check only decides between the NPC and
		// resident layouts for towns that are not yours.
		if (ManagerBase<DataManager>.Instance.IsInMyTown() == true)
		{
			SetMyTownView();
		}
		else if (ManagerBase<DataManager>.Instance.GetTown().ID == -1)
		{
			SetNpcTownView();
		}
		else
		{
			SetResidentTownView();
		}

		// because of camera, FX PANEL wrongly adjust alpha. So turn off.
		GetDecoFXTarget().gameObject.SetActive(false);

		// Refreshes the compass visibility and rotation for the new scene.
		UpdateCompass();

		hudSubMenu.UpdateView();

		// Asks the scene's environment controller for an immediate update after each rebuild.
		GameManager.Scene.EnvironmentController.updateNow = true;
		// Cleared only after the whole rebuild, so a SetDirtyView raised during the steps above is
		// absorbed by this same pass.
		dirtyView = false;
	}

	//------------------------------------------------------------
	// HUD view update

	private void SetMyTownView()
	{
		UpdateAvatarPic();
		UpdateFameIcon();

		// Stays false outdoors; indoors it is true only when GetHouse returns a house whose
		// InteriorId equals the current world scene's InteriorID.
		bool hasHouse = false;
		if (ManagerBase<DataManager>.Instance.IsOutdoor() == false)
		{
			HouseData houseData = ManagerBase<DataManager>.Instance.GetHouse();
			hasHouse = houseData != null && houseData.InteriorId == ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;
		}
		// In your own town the first flag is true and the second and third are complementary:
		// outside a matching house (!hasHouse) versus inside it.
		hudStats.Show(true, !hasHouse, hasHouse);
		hudMoney.Show();
		hudLSideMenu.ShowInMyTown(ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID.idType == IdentifierType.HouseInterior);
		// The ranking flag is true once the avatar's level reaches the Ranking permit level from
		// BlueprintStorage; the events flag comes from HasAnyEvent.
		hudTopMenu.Show((avatarData.Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.Ranking)), HasAnyEvent());
		hudRSideMenu.Show();
		hudSubMenu.ShowMyTownView();
		// The outdoor menu counts as visible outdoors or inside any interior of type
		// HouseInterior.
		bool isShowOutdoorMenu = ManagerBase<DataManager>.Instance.IsOutdoor() || ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID.idType == IdentifierType.HouseInterior;
		// The prop store needs both the LuckyShop permit level and the outdoor-menu condition
		// above.
		GetPropStoreTarget().gameObject.SetActive(avatarData.Level >= BlueprintStorage.Instance.GetActionPermitLevel(PermitActionType.LuckyShop) && isShowOutdoorMenu);
		GetEditTarget().gameObject.SetActive(isShowOutdoorMenu);
		// SetExandView hides the land-expansion button indoors no matter what GetOpenSiteEnough
		// returns.
		SetExandView(ManagerBase<SiteManager>.Instance.GetOpenSiteEnough());

		// Must run after the Grid children are toggled above so the UIGrid closes gaps left by
		// hidden buttons.
		RepositionEditButton();

		// Only your own town passes true to the deco buttons, and only towns that are not yours
		// show the back-to-town button.
		UpdateNewIconButtons();
		UpdateFieldDecoButton(true);
		UpdateHomeDecoButton(true);
		UpdateBackMyTownButton(false);
		UpdateFriendButton(false);
	}

	/// <summary>
	/// Same refresh order as your own town, but prop store, edit, land expansion and both deco
	/// buttons are forced off while back-to-town and the friend buttons are enabled.
	/// </summary>
	private void SetResidentTownView()
	{
		UpdateAvatarPic();
		UpdateResidentInfo();
		UpdateFameIcon();

		// Passes the outdoor state in; the method reads the resident's fame reference.
		UpdateResidentTownFame(ManagerBase<DataManager>.Instance.IsOutdoor());

		bool hasHouse = false;
		if (ManagerBase<DataManager>.Instance.IsOutdoor() == false)
		{
			HouseData houseData = ManagerBase<DataManager>.Instance.GetHouse();
			hasHouse = houseData != null && houseData.InteriorId == ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;
		}
		// Unlike your own town, the first two stats flags are false here; only hasHouse varies.
		hudStats.Show(false, false, hasHouse);
		hudMoney.Show();
		// The second argument is true when the current interior is of type AquariumInterior.
		hudLSideMenu.ShowInResidentTown(ManagerBase<DataManager>.Instance.IsOutdoor(), ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID.idType == IdentifierType.AquariumInterior);
		hudTopMenu.Show(false, false);
		hudRSideMenu.Show();
		hudSubMenu.ShowResidentTownView();
		GetPropStoreTarget().gameObject.SetActive(false);
		GetEditTarget().gameObject.SetActive(false);
		SetExandView(false);
		RepositionEditButton();

		UpdateNewIconButtons();
		UpdateFieldDecoButton(false);
		UpdateHomeDecoButton(false);
		UpdateBackMyTownButton(true);
		UpdateFriendButton(true);
	}

	/// <summary>
	/// NPC towns (town ID -1) skip the fame refresh and hide the stats and left side menu. The
	/// friend buttons stay hidden because there is no resident to befriend.
	/// </summary>
	private void SetNpcTownView()
	{
		UpdateAvatarPic();
		UpdateResidentInfo();

		hudStats.Hide();
		hudMoney.Show();
		hudLSideMenu.Hide();
		hudTopMenu.Show(false, false);
		hudRSideMenu.Show();
		hudSubMenu.ShowNpcTownView();
		GetPropStoreTarget().gameObject.SetActive(false);
		GetEditTarget().gameObject.SetActive(false);
		SetExandView(false);
		RepositionEditButton();

		UpdateNewIconButtons();
		UpdateFieldDecoButton(false);
		UpdateHomeDecoButton(false);
		UpdateBackMyTownButton(true);
		UpdateFriendButton(false);
	}

	/// <summary>
	/// In a resident's town, AddFriend or DelFriend as the resident is a friend or not; else neither.
	/// </summary>
	private void UpdateFriendButton(bool isShow)
	{
		// Bit test on the town's relation flags, so Friend combined with other flags still counts
		// as friend.
		bool isFriend = (ManagerBase<DataManager>.Instance.GetTown().AvatarRelation & AvatarRelation.Friend) != 0;
		transform.Find("LT/H/AddFriend").gameObject.SetActive(isShow && !isFriend);
		transform.Find("LT/H/DelFriend").gameObject.SetActive(isShow && isFriend);
	}

	/// <summary>
	/// Reads the resident's FameRef and falls back to DefauleFameRef (1) when it is 0.
	/// </summary>
	private void UpdateResidentTownFame(bool isShow)
	{
		int refID = 0;

		ResidentData residentData = ManagerBase<DataManager>.Instance.GetResident();
		Debug.Log("residentData fameRef : " + residentData.FameRef);
		refID = residentData.FameRef;

		if (refID == 0)
		{
			refID = DefauleFameRef;
		}
	}

	/// <summary>
	/// Opens the fame info widget only from the Normal UI state; clicks in other states are
	/// ignored.
	/// </summary>
	public void OnClickFameInfo()
	{
		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
		{
			ManagerBase<WidgetManager>.Instance.ShowWidget("Fame Info Widget");
		}
	}

	public void UpdateFameIcon()
	{
		hudTopMenu.UpdateFameIcons();
	}

	public void UpdateNewFameRanking(bool isUpdate)
	{
		hudTopMenu.UpdateNewFameRanking(isUpdate);
	}

	public void UpdateBillingBox()
	{
		hudTopMenu.UpdateBillingBox();
	}

	/// <summary>
	/// Chooses the profile root by town ownership, activates it and deactivates the other. It shows
	/// AvatarPic instead of ProfilePic, using UIManager's current avatar render texture at 90×90,
	/// or clears the texture when none exists. The same render texture is used in both towns.
	/// </summary>
	public void UpdateAvatarPic()
	{
		Transform onTarget = null;
		Transform offTarget = null;
		if (ManagerBase<DataManager>.Instance.IsInMyTown() == true)
		{
			onTarget = profile;
			offTarget = residentProfile;
		}
		else
		{
			onTarget = residentProfile;
			offTarget = profile;
		}
		onTarget.gameObject.SetActive(true);
		offTarget.gameObject.SetActive(false);

		onTarget.Find("ProfilePic").gameObject.SetActive(false);
		onTarget.Find("AvatarPic").gameObject.SetActive(true);
		UITexture uiTexture = onTarget.Find("AvatarPic").GetComponent<UITexture>();
		if (ManagerBase<UIManager>.Instance.currentAvatarRT != null)
		{
			uiTexture.mainTexture = ManagerBase<UIManager>.Instance.currentAvatarRT;
			uiTexture.width = 90;
			uiTexture.height = 90;
		}
		else
		{
			uiTexture.mainTexture = null;
		}
	}

	private void UpdateResidentInfo()
	{
		ResidentData resident = ManagerBase<DataManager>.Instance.GetResident();
		// maxLineCount 1 keeps a long nickname on a single line.
		residentProfile.Find("TownName").GetComponent<UILabel>().text = resident.Nickname;
		residentProfile.Find("TownName").GetComponent<UILabel>().maxLineCount = 1;
		residentProfile.Find("Lv/Value").GetComponent<UILabel>().text = resident.Level.ToString();

		AvatarRelation relation = ManagerBase<DataManager>.Instance.GetTown().AvatarRelation;

		bool boolIsFriend = ((relation & AvatarRelation.Friend) != 0);
		bool boolIsFollower = ((relation & AvatarRelation.Follower) != 0);

		// The Favor mark appears only when the resident is both Friend and Follower.
		residentProfile.Find("Favor").gameObject.SetActive(boolIsFriend && boolIsFollower);

		// Example: relation with only the Follower bit set leaves Favor hidden, shows Relation and
		// assigns myFollow; no bits hides Relation entirely.
		if (boolIsFriend == false && boolIsFollower == false)
		{
			residentProfile.Find("Relation").gameObject.SetActive(false);
		}
		else
		{
			string value = string.Empty;

			if (boolIsFriend && boolIsFollower)
			{
				value = weFriend;
			}
			else if (boolIsFollower)
			{
				value = myFollow;
			}
			else if (boolIsFriend)
			{
				value = myFriend;
			}

			residentProfile.Find("Relation").gameObject.SetActive(true);
			residentProfile.Find("Relation").GetComponent<UISprite>().spriteName = value;
		}
	}

	/// <summary>
	/// Re-lays out the UIGrid that parents the edit button after its siblings change visibility.
	/// </summary>
	private void RepositionEditButton()
	{
		GetEditTarget().parent.GetComponent<UIGrid>().Reposition();
	}

	private void UpdateNewIconButtons()
	{
		hudTopMenu.UpdateNewIcons();
		hudSubMenu.UpdateSettingNewIcon();
		UpdateNewIconOnThemePick();

		// The menu-bar New icon is driven only by the bool returned from
		// hudSubMenu.UpdateNewIcons(); a count of 0 means no number is written to its label.
		UpdateNewIconOnMenu(HudMenuType.MenuBar, hudSubMenu.UpdateNewIcons(), 0);

		// Clearing here also covers rebuilds, since every Set*View calls this method.
		dirtyNewIcon = false;
	}

	/// <summary>
	/// The New count is refreshed only when active, but the button is shown only when active and
	/// outdoors, so indoors in your own town it stays hidden.
	/// </summary>
	private void UpdateFieldDecoButton(bool active)
	{
		// active == true only when my town
		if (active == true)
		{
			int newCount = ManagerBase<DataManager>.Instance.GetPropManage().GetAllNewCount();
			UpdateNewIconOnMenu(HudMenuType.FieldDeco, false, newCount);
		}

		GetFieldDecoTarget().gameObject.SetActive(active && ManagerBase<DataManager>.Instance.IsOutdoor() == true);
	}

	private void UpdateHomeDecoButton(bool active)
	{
		// The home-deco button needs an indoor scene and a house from GetMyHouse whose InteriorId
		// matches the current scene's interior.
		active = active && ManagerBase<DataManager>.Instance.IsOutdoor() == false;
		if (active == true)
		{
			HouseData houseData = ManagerBase<DataManager>.Instance.GetMyHouse();
			active = houseData != null && houseData.InteriorId == ManagerBase<DataManager>.Instance.GetWorldScene().InteriorID;
		}
		GetHomeDecoTarget().gameObject.SetActive(active);
	}

	private void UpdateBackMyTownButton(bool active)
	{
		GetBackMyTownTarget().gameObject.SetActive(active);
	}

	/// <summary>
	/// All conditions must hold: full assets loaded, level above 5, not tutorial mode, and a
	/// non-empty event list. For example, level 5 gives false and level 6 with one event gives
	/// true.
	/// </summary>
	private bool HasAnyEvent()
	{
		MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		return ResourceHelper.IsFullAssetsLoaded() && ManagerBase<DataManager>.Instance.GetMyAvatar().Level > 5 && ManagerBase<UIManager>.Instance.IsTutorialMode() == false && myAvatar.EventData.EventList != null && myAvatar.EventData.EventList.Count > 0;
	}

	//------------------------------------------------------------
	// Per Frame

	protected override void Update()
	{
		// Base update runs before any HUD logic.
		base.Update();

		// check antenna
		UpdateNetworkAntenna();

		// Network checking above runs even while the HUD is disabled during scene changes;
		// everything below waits for hudEnabled.
		if (hudEnabled == false) return;

		// Update HUD view when dirty flag is set
		if (dirtyView == true)
		{
			// A full rebuild already refreshes the new icons, so the icon and sub-menu passes run
			// only on frames without a rebuild. A pending dirtySubMenu is therefore handled on the
			// following frame.
			UpdateView();
		}
		else
		{
			// update each icon after updateview - because updateView and updateNewIcons are overlaped. graphic error.
			if (dirtyNewIcon == true)
			{
				UpdateNewIconButtons();
			}
			if (dirtySubMenu == true)
			{
				hudSubMenu.UpdateViewInPosition();
				dirtySubMenu = false;
			}
		}
	}
		
	//------------------------------------------------------------
	// EventListener

	public bool OnMessage(EventBase msg)
	{
		// Messages that are not WorldEvent are ignored, and this handler returns false in every
		// case.
		if (msg is WorldEvent)
		{
			E_WORLD_EVENT eventType = (E_WORLD_EVENT)msg.MsgType;
			switch (eventType)
			{
				// Level-up rebuilds the view; in your own town it also refreshes the prop data
				// list and resets the avatar's event data.
				case E_WORLD_EVENT.PLAYER_LEVEL_UP:
					SetDirtyView();
					if (ManagerBase<DataManager>.Instance.IsInMyTown())
					{
						ManagerBase<DataManager>.Instance.GetPropManage().RefreshDataList();
						ManagerBase<DataManager>.Instance.GetMyAvatar().EventData.ResetEventData();
					}
					break;
				case E_WORLD_EVENT.TOWN_FIELDPROP_CHANGED:
					SetDirtyView();
					break;
				case E_WORLD_EVENT.TOWN_OWNER_OUTFIT_CHANGED:
					SetDirtyNewIcon();
					break;
				// Before the scene switches, child HUD behaviours and Update's dirty processing
				// are paused.
				case E_WORLD_EVENT.SCENE_BEFORE_CHANGING:
					SetHUDComponentsEnabled(false);
					break;
				// After the switch, the view flag is raised and the HUD re-enabled, so the next
				// Update rebuilds for the new scene.
				case E_WORLD_EVENT.SCENE_CHANGED:
					SetDirtyView();
					SetHUDComponentsEnabled(true);
					break;
			}
		}

		return false;
	}

	//------------------------------------------------------------
	// Footer

	public void UpdateCompass()
	{
		Transform compass = GetCompassTarget();
		if (ManagerBase<DataManager>.Instance.IsOutdoor() == true)
		{
			compass.parent.gameObject.SetActive(true);
			compass.Rotate(Vector3.forward * ((GameManager.Scene.CameraController.currentSetting.yaw.value - 145 - compass.localEulerAngles.z) % 360));
		}
		else
		{
			compass.parent.gameObject.SetActive(false);
		}
	}

	private Transform GetCompassTarget()
	{
		return transform.Find("RT/V/Compass/Icon");
	}

	/// <summary>
	/// Runs every frame; the IsWidgetActive checks ensure the alert is shown or hidden only on a
	/// change of the TS socket's offline state, not re-shown each frame.
	/// </summary>
	private void UpdateNetworkAntenna()
	{
		isNetworkLow = ManagerBase<NetworkManager>.Instance.IsOffline(TSocketType.TS);

		if (isNetworkLow == true)
		{
			if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Network Alert Widget") == false)
			{
				ManagerBase<WidgetManager>.Instance.ShowWidget("Network Alert Widget");
			}
		}
		else
		{
			if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Network Alert Widget") == true)
			{
				ManagerBase<WidgetManager>.Instance.HideWidget("Network Alert Widget");
			}
		}
	}

	/// <summary>
	/// Toggles only when the sub-menu is active, so this can close the social menu but never open
	/// it.
	/// </summary>
	public void HideSocialMenu()
	{
		if (hudSubMenu.IsActive() == true)
		{
			ToggleMenu(HudMenuType.MenuBar);
		}
	}

	/// <summary>
	/// Expanding LB outside FX mode sets lbActive, which DetachDecoFX later reads.
	/// </summary>
	public void ShowShopButton()
	{
		ExpandLB();
	}

	public void ShowSocialButton()
	{
		ExpandRB();
	}

	public void ShowBackMyTownButton()
	{
		ExpandLB();
	}

	/// <summary>
	/// Subtracts the safe-area pixel offset for the target's anchor side. Example: LTHoriz (-300,
	/// 0) with the helper returning (44, 0) becomes (-344, 0).
	/// </summary>
	private Vector2 AdjustShrinkPosition(HUDAnimTarget targetIndex)
	{
		int index = (int)targetIndex;
		return (hudShrinkPositions[index] - GUIUtil.GetPixelOffsetOfSafeArea(gameObject, hudAnimTargetToTAnchorSide[index]));
	}
		
	// hud expand position does not change
	private Vector2 AdjustExpandPosition(HUDAnimTarget targetIndex)
	{
		int index = (int)targetIndex;
		return hudExpandPositions[index];
	}

	//------------------------------------------------------------
	// Interfaces

	public void HideAll()
	{
		// Each call passes true, so every region snaps hidden without a tween; LTHButton is
		// skipped while the UI state is PondFishing.
		ShrinkLTVert(true);
		ShrinkLTHoriz(true);
		ShrinkLTHButton(true);
		ShrinkRT(true);
		ShrinkLB(true);
		ShrinkRB(true);
		ShrinkT(true);
		ShrinkB(true);
		ShrinkL(true);
		ShrinkR(true);
	}

	/// <summary>
	/// ExpandB does nothing unless pond fishing has started, and ExpandL does nothing while
	/// townData is null.
	/// </summary>
	public void ExpandAll()
	{
		ExpandLTVert();
		ExpandLTHoriz();
		ExpandLTHButton();
		ExpandRT();
		ExpandLB();
		ExpandRB();
		ExpandT();
		ExpandB();
		ExpandL();
		ExpandR();
	}

	public void ShrinkAll()
	{
		ShrinkLTVert();
		ShrinkLTHoriz();
		ShrinkLTHButton();
		ShrinkRT();
		ShrinkLB();
		ShrinkRB();
		ShrinkT();
		ShrinkB();
		ShrinkL();
		ShrinkR();
	}

	public void ExpandBottom()
	{
		ExpandLB();
		ExpandRB();
		ExpandB();
		ExpandL();
		ExpandR();
	}

	/// <summary>
	/// With expandOthers the top regions (LT, RT, T) slide back in as the bottom ones leave.
	/// </summary>
	public void ShrinkBottom(bool expandOthers = false)
	{
		ShrinkLB();
		ShrinkRB();
		ShrinkB();
		ShrinkL();
		ShrinkR();

		if (expandOthers == true)
		{
			ExpandLTVert();
			ExpandLTHoriz();
			ExpandLTHButton();
			ExpandRT();
			ExpandT();
		}
	}

	/// <summary>
	/// Shrinks everything except T; expandChat keeps the right-side regions in place and
	/// expandOthers slides T in.
	/// </summary>
	public void ShrinkExceptTop(bool expandOthers = false, bool expandChat = false)
	{
		ShrinkLB();
		ShrinkRB();
		ShrinkB();
		ShrinkLTVert();
		ShrinkLTHoriz();
		ShrinkLTHButton();
		ShrinkRT();
		ShrinkL();

		if (expandChat == false)
		{
			ShrinkR();
		}

		if (expandOthers == true)
		{
			ExpandT();
		}
	}

	//------------------------------------------------------------
	// Expand / Shrink normal HUD

	private void HideHUD(Transform target, HUDAnimTarget targetIndex)
	{
		 // Places the target at its shrink position immediately and deactivates it, without
		 // touching hudTweenIDs.
		 target.localPosition = AdjustShrinkPosition(targetIndex);
		target.gameObject.SetActive(false);
	}

	/// <summary>
	/// Duration scales with the distance still to travel: Lerp(full, 0, dist(current, from) /
	/// dist(to, from)). Example: LTVert from (0, 100) to (0, 0) while sitting at (0, 50) gives a
	/// ratio of 0.5 and a time of 0.25 s; already at the target it gives 0 s. Mathf.Lerp clamps the
	/// ratio to 0–1.
	/// </summary>
	private void ExpandHUD(Transform target, HUDAnimTarget targetIndex)
	{
		int index = (int)targetIndex;
		if (hudTweenIDs[index] != 0)
		{
			LeanTween.cancel(hudTweenIDs[index]);
		}

		Vector2 from = AdjustShrinkPosition(targetIndex);
		Vector2 to = AdjustExpandPosition(targetIndex);
		// Activated before the tween so the move is visible from its first frame.
		target.gameObject.SetActive(true);
		float time = Mathf.Lerp(hudExpandTimes[index], 0, Vector2.Distance(target.localPosition, from) / Vector2.Distance(to, from));
		hudTweenIDs[index] = LeanTween.moveLocal(target.gameObject, to, time)
				.setEase(hudExpandTweens[index])
				.setOnComplete(
					(object obj) =>
					{
						hudTweenIDs[index] = 0;
						// Only the LTHoriz region's completion triggers the point-icon check.
						if (targetIndex == HUDAnimTarget.LTHoriz)
						{
							CheckPointIconTransition();
						}
					})
				.uniqueId;
	}

	/// <summary>
	/// Mirror of ExpandHUD: Lerp(0, full, dist(current, to) / dist(from, to)). From the expanded
	/// spot this gives the full 0.5 s. With no handler the target is deactivated at the end; with a
	/// handler the handler runs instead and the object stays active.
	/// </summary>
	private void ShrinkHUD(Transform target, HUDAnimTarget targetIndex, System.Action handler = null)
	{
		int index = (int)targetIndex;
		if (hudTweenIDs[index] != 0)
		{
			LeanTween.cancel(hudTweenIDs[index]);
		}

		Vector2 to = AdjustShrinkPosition(targetIndex);
		Vector2 from = AdjustExpandPosition(targetIndex);
		float time = Mathf.Lerp(0, hudShrinkTimes[index], Vector2.Distance(target.localPosition, to) / Vector2.Distance(from, to));
		hudTweenIDs[index] = LeanTween.moveLocal(target.gameObject, to, time)
				.setEase(hudShrinkTweens[index])
				.setOnComplete(
					(object obj) =>
					{
						if (handler == null)
						{
							target.gameObject.SetActive(false);
						}
						else
						{
							handler();
						}
						hudTweenIDs[index] = 0;
					})
				.uniqueId;
	}

	private void ExpandLTVert()
	{
		ExpandHUD(transform.Find("LT/V"), HUDAnimTarget.LTVert);
	}
	private void ShrinkLTVert(bool noTween = false)
	{
		if (noTween == true)
		{
			HideHUD(transform.Find("LT/V"), HUDAnimTarget.LTVert);
		}
		else
		{
			ShrinkHUD(transform.Find("LT/V"), HUDAnimTarget.LTVert);
		}
	}

	private void ExpandLTHoriz()
	{
		ExpandHUD(transform.Find("LT/H"), HUDAnimTarget.LTHoriz);
	}
	private void ShrinkLTHoriz(bool noTween = false)
	{
		if (noTween == true)
		{
			HideHUD(transform.Find("LT/H"), HUDAnimTarget.LTHoriz);
		}
		else
		{
			ShrinkHUD(transform.Find("LT/H"), HUDAnimTarget.LTHoriz);
		}
	}

	private void ExpandLTHButton()
	{
		ExpandHUD(transform.Find("LT/HButton"), HUDAnimTarget.LTHButton);    
	}
	private void ShrinkLTHButton(bool noTween = false)
	{
		// While pond fishing, the LTHButton region is never shrunk, not even by HideAll.
		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.PondFishing) return;

		if (noTween == true)
		{
			HideHUD(transform.Find("LT/HButton"), HUDAnimTarget.LTHButton);
		}
		else
		{
			ShrinkHUD(transform.Find("LT/HButton"), HUDAnimTarget.LTHButton);
		}
	}

	private void ExpandRT()
	{
		ExpandHUD(transform.Find("RT/V"), HUDAnimTarget.RT);
	}
	private void ShrinkRT(bool noTween = false)
	{
		if (noTween == true)
		{
			HideHUD(transform.Find("RT/V"), HUDAnimTarget.RT);
		}
		else
		{
			ShrinkHUD(transform.Find("RT/V"), HUDAnimTarget.RT);
		}
	}

	private Transform GetLBTarget()
	{
		return transform.Find("LB/H");
	}
	/// <summary>
	/// fxMode leaves lbActive untouched, so DetachDecoFX can tell an FX-driven expand from one
	/// requested elsewhere.
	/// </summary>
	private void ExpandLB(bool fxMode = false)
	{
		if (fxMode == false)
		{
			lbActive = true;
		}
		ExpandHUD(GetLBTarget(), HUDAnimTarget.LB);
	}
	private void ShrinkLB(bool noTween = false, System.Action onComplete = null)
	{
		Transform target = GetLBTarget();

		// Reset before shrinking in both paths; in the snap path onComplete runs at once, in the
		// tween path at the end of the move.
		lbActive = false;

		if (noTween == true)
		{
			HideHUD(target, HUDAnimTarget.LB);
			if (onComplete != null) onComplete();
		}
		else
		{
			ShrinkHUD(target, HUDAnimTarget.LB, onComplete);
		}
	}

	private void ExpandRB()
	{
		ExpandHUD(transform.Find("RBSafe/H"), HUDAnimTarget.RBSafe);
		ExpandHUD(transform.Find("RBUnsafe/H"), HUDAnimTarget.RBUnsafe);
		// Re-opens the sub-menu only if its toggle is on and the MenuBar button is active.
		if (hudSubMenu.IsToggleOn() && GetMenuBarTarget().gameObject.activeSelf == true)
		{
			hudSubMenu.ShowMenu(true);
		}
	}
	private void ShrinkRB(bool noTween = false)
	{
		if (noTween == true)
		{
			HideHUD(transform.Find("RBSafe/H"), HUDAnimTarget.RBSafe);
			HideHUD(transform.Find("RBUnsafe/H"), HUDAnimTarget.RBUnsafe);
			// The snap path hides the sub-menu outright, while the tweened path only closes it
			// with ShowMenu(false).
			hudSubMenu.Hide();
		}
		else
		{
			ShrinkHUD(transform.Find("RBSafe/H"), HUDAnimTarget.RBSafe);
			ShrinkHUD(transform.Find("RBUnsafe/H"), HUDAnimTarget.RBUnsafe);
			hudSubMenu.ShowMenu(false);
		}
	}

	private void ExpandT()
	{
		ExpandHUD(transform.Find("T/V"), HUDAnimTarget.T);   
	}
	private void ShrinkT(bool noTween = false)
	{
		if (noTween == true)
		{
			HideHUD(transform.Find("T/V"), HUDAnimTarget.T);
		}
		else
		{
			ShrinkHUD(transform.Find("T/V"), HUDAnimTarget.T);
		}
	}

	private void ExpandB()
	{
		// Both guards must pass: cached town data and a started pond-fishing session.
		if (townData == null) return;
		if (townData.IsPondFishingStarted() == false) return;

		ExpandHUD(transform.Find("B/V"), HUDAnimTarget.B);   
	}
	private void ShrinkB(bool noTween = false)
	{
		if (noTween == true)
		{
			HideHUD(transform.Find("B/V"), HUDAnimTarget.B);
		}
		else
		{
			ShrinkHUD(transform.Find("B/V"), HUDAnimTarget.B);
		}
	}

	// Interface for guide
	public void ExpandL()
	{
		if (townData == null) return;

		ExpandHUD(transform.Find("L/H"), HUDAnimTarget.L);
	}
	private void ShrinkL(bool noTween = false)
	{
		if (noTween == true)
		{
			HideHUD(transform.Find("L/H"), HUDAnimTarget.L);
		}
		else
		{
			ShrinkHUD(transform.Find("L/H"), HUDAnimTarget.L);
		}
	}

	public void ExpandR()
	{
		ExpandHUD(transform.Find("RSafe/H"), HUDAnimTarget.RSafe);
		ExpandHUD(transform.Find("RUnsafe/H"), HUDAnimTarget.RUnsafe);
	}
	private void ShrinkR(bool noTween = false)
	{
		if (noTween == true)
		{
			HideHUD(transform.Find("RSafe/H"), HUDAnimTarget.RSafe);
			HideHUD(transform.Find("RUnsafe/H"), HUDAnimTarget.RUnsafe);
		}
		else
		{
			ShrinkHUD(transform.Find("RSafe/H"), HUDAnimTarget.RSafe);
			ShrinkHUD(transform.Find("RUnsafe/H"), HUDAnimTarget.RUnsafe);
		}

		// After shrinking the right side, this ensures a Chat Widget exists; when GetWidget finds
		// none it is shown and shrunk at once.
		ChatWidget chatWidget = ManagerBase<WidgetManager>.Instance.GetWidget<ChatWidget>("Chat Widget");
		if (chatWidget == null)
		{
			chatWidget = ManagerBase<WidgetManager>.Instance.ShowWidget("Chat Widget") as ChatWidget;
			chatWidget.Shrink();
		}
	}

	//------------------------------------------------------------
	// Point icon transition

	private void CheckPointIconTransition()
	{
		if (dirtyPointIcon == true)
		{
			// In my town
			Transform interiorPointTarget = hudStats.GetInteriorPointTarget();
			if (interiorPointTarget.gameObject.activeSelf == true)
			{
				StartCoroutine(PlayPointIconFX(interiorPointTarget));
			}
			else
			{
				Transform fieldPointTarget = hudStats.GetFieldPointTarget();
				if (fieldPointTarget.gameObject.activeSelf == true)
				{
					StartCoroutine(PlayPointIconFX(fieldPointTarget));
				}
				else
				{
					dirtyPointIcon = false;
				}
			}
		}
	}

	/// <summary>
	/// Waits 0.1 s, flips the icon to 180° on Y and scales it to 1.1 over 0.4 s, waits 0.4 s, then
	/// tweens both back. The flag is cleared once the return tweens are started.
	/// </summary>
	private IEnumerator PlayPointIconFX(Transform pointTarget)
	{
		Transform pointIcon = pointTarget.Find("Icon");
		yield return new WaitForSeconds(0.1f);
		LeanTween.rotateY(pointIcon.gameObject, 180, 0.4f);
		LeanTween.scale(pointIcon.gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.4f);
		yield return new WaitForSeconds(0.4f);
		LeanTween.rotateY(pointIcon.gameObject, 0, 0.4f);
		LeanTween.scale(pointIcon.gameObject, Vector3.one, 0.4f);
		dirtyPointIcon = false;
	}

	//------------------------------------------------------------
	// Animation

	private void ExpandNewIcon(Transform newIcon, int count)
	{
		Transform text = newIcon.Find("Anim/Text");
		
		if (text != null)
		{
			UILabel textLabel = text.GetComponent<UILabel>();
			int textCount = 0;

			if (textLabel != null)
			{
				if (int.TryParse(textLabel.text, out textCount) && count > textCount)
				{
					StartNewAnimation(newIcon);
				}

				if (count > 0)
				{
					textLabel.text = count.ToNumberString();
				}
			}
		}

		// Only a hidden icon gets the pop-in: scale from zero to one over 0.3 s with easeOutBack.
		if (newIcon.gameObject.activeSelf == false)
		{
			newIcon.gameObject.SetActive(true);
			newIcon.localScale = Vector3.zero;
			LeanTween.scale(newIcon.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
		}
	}

	/// <summary>
	/// Scales to zero with easeInBack and deactivates at the end; it runs even when the icon is
	/// already hidden.
	/// </summary>
	private void ShrinkNewIcon(Transform newIcon)
	{
		LeanTween.scale(newIcon.gameObject, Vector3.zero, 0.3f)
				 .setEase(LeanTweenType.easeInBack)
				 .setOnComplete(
					(object obj) =>
					{
						newIcon.gameObject.SetActive(false);
					});
	}

	private void StartNewAnimation(Transform newIcon)
	{
		if (newIcon == null)
		{
			return;
		}
		// Setting playAutomatically lets the looping clip restart when the icon object is
		// re-enabled.
		newIcon.Find("Anim").GetComponent<Animation>().clip.wrapMode = WrapMode.Loop;
		newIcon.Find("Anim").GetComponent<Animation>().GetComponent<Animation>().Play();
		newIcon.Find("Anim").GetComponent<Animation>().playAutomatically = true; 
	}

	private void StopNewAnimation(Transform newIcon)
	{
		if (newIcon == null)
		{
			return;
		}
		newIcon.Find("Anim").GetComponent<Animation>().playAutomatically = false; 
		newIcon.Find("Anim").GetComponent<Animation>().GetComponent<Animation>().Stop();
	}

	public Transform GetPropStoreTarget()
	{
		return transform.Find("LB/H/Grid/PropShop");
	}
	public Transform GetEditTarget()
	{
		return transform.Find("LB/H/Grid/Edit");
	}
	public Transform GetLandExpandTarget()
	{
		return transform.Find("LB/H/Grid/LandExpansion");
	}
	public Transform GetFieldDecoTarget()
	{
		return transform.Find("LB/H/FieldDeco");
	}
	public Transform GetHomeDecoTarget()
	{
		return transform.Find("LB/H/HomeDeco");
	}
	public Transform GetDecoFXTarget()
	{
		return transform.Find("LB/H/DecoFX");
	}
	public Transform GetBackMyTownTarget()
	{
		return transform.Find("LB/H/MyTown");
	}

	public Transform GetMenuBarTarget()
	{
		return transform.Find("RBSafe/H/MenuBar");
	}

	/// <summary>
	/// FieldDeco and HomeDeco switch the UI into the outdoor or indoor placement-ready state;
	/// MenuBar toggles the sub-menu. Afterwards the New animation on that menu's icon is stopped.
	/// </summary>
	public void ToggleMenu(HudMenuType menuType)
	{
		switch (menuType)
		{
			case HudMenuType.Deco:
				break;
			case HudMenuType.MenuBar:
				hudSubMenu.Toggle();
				break;
			case HudMenuType.FieldDeco:
				ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceOutdoorReady());
				break;
			case HudMenuType.HomeDeco:
				ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceIndoorReady());
				break;
		}
		StopNewAnimation(GetMenu(menuType).Find("New"));
	}

	/// <summary>
	/// Maps each menu to a state by checking which widget is active; unlisted menu types return
	/// Undefined.
	/// </summary>
	public WidgetBaseEx.WidgetState GetMenuState(HudMenuType menuType)
	{
		switch (menuType)
		{
			case HudMenuType.FieldDeco:
				if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("PropSelect Widget") == true)
				{
					return WidgetBaseEx.WidgetState.Expanded;
				}
				else
				{
					return WidgetBaseEx.WidgetState.Shrinked;
				}
			case HudMenuType.MenuBar:
				if (hudSubMenu.IsActive() == true)
				{
					return WidgetBaseEx.WidgetState.Expanded;
				}
				else
				{
					return WidgetBaseEx.WidgetState.Shrinked;
				}
			case HudMenuType.HomeDeco:
				if (ManagerBase<WidgetManager>.Instance.IsWidgetActive("Place Indoor Widget") == true)
				{
					return WidgetBaseEx.WidgetState.Expanded;
				}
				else
				{
					return WidgetBaseEx.WidgetState.Shrinked;
				}
		}
		return WidgetBaseEx.WidgetState.Undefined;
	}

	/// <summary>
	/// Returns null for Deco and any unlisted type.
	/// </summary>
	private Transform GetMenu(HudMenuType menuType)
	{
		switch (menuType)
		{
			case HudMenuType.Deco:
				break;
			case HudMenuType.MenuBar:
				return GetMenuBarTarget();
			case HudMenuType.FieldDeco:
				return GetFieldDecoTarget();
			case HudMenuType.HomeDeco:
				return GetHomeDecoTarget();
		}
		return null;
	}

	private void UpdateNewIconOnMenu(HudMenuType menuType, bool active, int newCount)
	{
		Transform newIcon = GetMenu(menuType).Find("New");
		// Shows the New icon when either the caller's flag is set or the count is positive;
		// otherwise shrinks it away.
		if (active == true || newCount > 0)
		{
			ExpandNewIcon(newIcon, newCount);
		}
		else
		{
			ShrinkNewIcon(newIcon);
		}
	}

	//------------------------------------------------------------

	public void AttachDecoFX()
	{
		// Only the first attach (count 0→1) does work: it raises the LB panel depth, expands LB in
		// FX mode, and fades in the DecoFX panel.
		decoFxAttachCount++;
		if (decoFxAttachCount == 1)
		{
			SetDecoFXMode();

			ExpandLB(true);

			// The fade-in happens only when neither deco button is visible. Alpha starts at 0 and
			// reaches 1 over 0.5 s, cancelling any running fade first.
			if (GetFieldDecoTarget().gameObject.activeSelf == false && GetHomeDecoTarget().gameObject.activeSelf == false)
			{
				if (decoTweenID != 0)
				{
					LeanTween.cancel(decoTweenID);
				}
				UIPanel panel = GetDecoFXTarget().GetComponent<UIPanel>();
				panel.gameObject.SetActive(true);
				panel.alpha = 0;
				decoTweenID = LeanTween.value(gameObject, (float a) => { panel.alpha = a; }, panel.alpha, 1.0f, 0.5f)
										 .setOnComplete(() => { decoTweenID = 0; })
										 .id;
			}
		}
	}

	public void DetachDecoFX()
	{
		// The last detach (count 1→0) fades the FX out.
		decoFxAttachCount--;
		if (decoFxAttachCount == 0)
		{
			DisappearDecoFX();
		}

		// If LB was opened by a non-FX expand, it stays open and only its depth is restored.
		// Otherwise the last detach shrinks LB and restores depth once the shrink completes.
		if (lbActive == true)
		{
			SetDecoNormal();
		}
		else
		{
			if (decoFxAttachCount == 0)
			{
				ShrinkLB(false, () => { SetDecoNormal(); });
			}
		}
	}

	/// <summary>
	/// Uses the same condition as the fade-in, so the FX panel fades only when it was faded in; it
	/// reaches alpha 0 over 0.5 s and is then deactivated.
	/// </summary>
	private void DisappearDecoFX()
	{
		// condition for ignore moving after deco state
		if (GetFieldDecoTarget().gameObject.activeSelf == false && GetHomeDecoTarget().gameObject.activeSelf == false)
		{
			if (decoTweenID != 0)
			{
				LeanTween.cancel(decoTweenID);
			}
			UIPanel panel = GetDecoFXTarget().GetComponent<UIPanel>();
			decoTweenID = LeanTween.value(gameObject, (float a) => { panel.alpha = a; }, panel.alpha, 0, 0.5f)
									 .setOnComplete(() => { panel.gameObject.SetActive(false); decoTweenID = 0; })
									 .id;
		}
	}

	private bool IsDecoFXMode()
	{
		return decoFxAttachCount > 0;
	}

	// keep ui lb active information after deco done
	private void SetDecoNormal()
	{
		// Gives the LB panel its parent panel's depth again, but only while the panel is active.
		Transform target = GetLBTarget();
		UIPanel panel = target.GetComponent<UIPanel>();
		if (panel != null && panel.gameObject.activeSelf == true)
		{
			panel.depth = panel.parentPanel.depth;
		}
	}

	private void SetDecoFXMode()
	{
		Transform target = GetLBTarget();
		// Lifts the LB panel to depth 299 while deco FX is attached.
		UIPanel panel = target.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = 299;
		}
	}

	public void SetExandView(bool isLandExpand)
	{
		// Indoors the land-expansion button is always hidden; outdoors it is toggled only when its
		// state differs from the request.
		if (ManagerBase<DataManager>.Instance.IsOutdoor() == false)
		{
			GetLandExpandTarget().gameObject.SetActive(false);
			return;
		}

		if (isLandExpand != GetLandExpandTarget().gameObject.activeSelf)
		{
			GetLandExpandTarget().gameObject.SetActive(isLandExpand);
		}
	}

	public void OnClickLandExpand()
	{
		ManagerBase<SiteManager>.Instance.OpenExpandSite();
	}

	private void UpdateNewIconOnThemePick()
	{
		// Marks the prop store New when any theme shop event's single-pick ticket cost is at most
		// the held theme-shop tickets. Example: holding 2 with costs {5, 2} shows it; an empty
		// event list hides it.
		bool isNewThemeEvent = false;

		var themeEvents = ManagerBase<DataManager>.Instance.GetMyAvatar().ThemeShopEventList;
		int holdCount = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefType(TicketType.ThemeShop);

		foreach (ThemeShopEvent themeEvent in themeEvents)
		{
			if (themeEvent.CostTicketQtyPick1 <= holdCount)
			{
				isNewThemeEvent = true;
				break;
			}
		}

		GetPropStoreTarget().Find("New").gameObject.SetActive(isNewThemeEvent);
	}

	/// <summary>
	/// Dispatches by comparing the clicked object's transform with each known button; deco buttons
	/// are ignored during deco-FX mode.
	/// </summary>
	public void OnToggleMenu(GameObject menu)
	{
		if (menu.transform == GetMenuBarTarget())
		{
			ToggleMenu(HudMenuType.MenuBar);
		}
		else if (menu.transform == GetFieldDecoTarget())
		{
			if (IsDecoFXMode() == true) return;

			ToggleMenu(HudMenuType.FieldDeco);
		}
		else if (menu.transform == GetHomeDecoTarget())
		{
			if (IsDecoFXMode() == true) return;

			ToggleMenu(HudMenuType.HomeDeco);
		}
	}

	/// <summary>
	/// Blocked during deco-FX mode, outside the Normal and Tutorial states, and outside your own
	/// town.
	/// </summary>
	public void OnClickPropStore()
	{
		if (IsDecoFXMode() == true) return;
		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal && ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Tutorial) return;
		if (ManagerBase<DataManager>.Instance.IsInMyTown() == false) return;

		ManagerBase<UIManager>.Instance.ChangeToGUIView("Prop Store Widget");
	}

	/// <summary>
	/// Enters outdoor or indoor selection placement depending on the current scene.
	/// </summary>
	public void OnClickPlaceMode()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal) return;

		if (ManagerBase<DataManager>.Instance.IsOutdoor() == true)
		{
			ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceOutdoorSelect());
		}
		else
		{
			ManagerBase<UIManager>.Instance.ChangeState(new UIStatePlaceIndoorSelect());
		}
	}

	public void OnClickProfile()
	{
		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal && ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Tutorial) return;

		// NPC towns (ID -1) have no resident profile to show.
		if (ManagerBase<DataManager>.Instance.GetTown().ID == -1) return;
		
		ManagerBase<UIManager>.Instance.ShowAvatarInfo(ManagerBase<DataManager>.Instance.GetResident().ID);
	}

	public void OnClickLevel()
	{
		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal) return;

		// Opens the level preview only when the user-level table has a row for the next level.
		var nextLevelData = BlueprintStorage.Instance.Tables.UserLevel[avatarData.Level + 1];
		if (nextLevelData != null)
		{
			ManagerBase<UIManager>.Instance.ChangeToGUIView<LevelUpWidget>("Level Up Widget", 
					GUIViewOption.Default,
					(LevelUpWidget a) =>
					{
						a.viewType = LevelUpWidget.VIEW_TYPE.LEVEL_PREVIEW;
						a.level = avatarData.Level + 1;
					});
		}
	}

	public void OnClickAddFriend(GameObject button)
	{
		short currentFriendCount = ManagerBase<DataManager>.Instance.GetMyAvatar().GameFriendCount;
		int maxFriendCount = BlueprintStorage.Instance.GetConstantInt(ConstantType.GameFriendCountMax);
		// Refuses when the friend count equals the configured maximum; otherwise asks for
		// confirmation first.
		if (currentFriendCount == maxFriendCount)
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Prohibition, "Alert_FriendCountMax");
			return;
		}

		var questionWidget = ManagerBase<WidgetManager>.Instance.ShowWidget("Question Widget");
		(questionWidget as QuestionWidget).questionText = StringUtil.GetUIString("Question_AddFriend");
		(questionWidget as QuestionWidget).resultCallback = GOAction<QuestionResult>.New(gameObject).OnLive(
			delegate(QuestionResult result)
			{
				// On Yes the add request is sent with null callbacks and the buttons swap
				// immediately, without waiting for a reply.
				if (result == QuestionResult.Yes)
				{
					NetworkHelper.SendFriendAdd(ManagerBase<DataManager>.Instance.GetResident().ID, null, null);
					transform.Find("LT/H/AddFriend").gameObject.SetActive(false);
					transform.Find("LT/H/DelFriend").gameObject.SetActive(true);
				}
			}
		);
	}

	public void OnClickDelFriend(GameObject button)
	{
		var questionWidget = ManagerBase<WidgetManager>.Instance.ShowWidget("Question Widget");
		(questionWidget as QuestionWidget).questionText = StringUtil.GetUIString("Question_RemoveFriend");
		(questionWidget as QuestionWidget).resultCallback = GOAction<QuestionResult>.New(gameObject).OnLive(
			delegate(QuestionResult result)
			{
				if (result == QuestionResult.Yes)
				{
					// Same pattern as adding: the request is sent and the buttons swap at once.
					NetworkHelper.SendFriendRemove(ManagerBase<DataManager>.Instance.GetResident().ID, null);
					transform.Find("LT/H/AddFriend").gameObject.SetActive(true);
					transform.Find("LT/H/DelFriend").gameObject.SetActive(false);
				}
			}
		);
	}

	/// <summary>
	/// All Hudtip handlers below share one gate: not in tutorial, no HUD tip already open, and UI
	/// state Normal.
	/// </summary>
	public void OnClickWatering()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.IsActiveHudTips() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
		{
			ManagerBase<WidgetManager>.Instance.ShowWidget("Hudtip Watering");
		}
	}

	public void OnClickLetter(GameObject sender)
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.IsActiveHudTips() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
		{
			ManagerBase<WidgetManager>.Instance.ShowWidget("Hudtip Letter");
		}
	}

	public void OnClickFeed()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.IsActiveHudTips() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
		{
			ManagerBase<WidgetManager>.Instance.ShowWidget("Hudtip Fish Feed");
		}
	}

	public void OnClickPackage()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.IsActiveHudTips() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
		{
			ManagerBase<WidgetManager>.Instance.ShowWidget("Hudtip Package");
		}
	}

	public void OnClickSpecialty()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;
		
		if (ManagerBase<UIManager>.Instance.IsActiveHudTips() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
		{
			ManagerBase<WidgetManager>.Instance.ShowWidget("Hudtip Specialty");
		}
	}

	public void OnClickRose()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.IsActiveHudTips() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
		{
			ManagerBase<WidgetManager>.Instance.ShowWidget("Hudtip Rose");
		}
	}

	public void OnClickChatting()
	{
		// Chat opens from the Normal or PondFishing state, but never in tutorial mode.
		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal 
			&& ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.PondFishing) 
			return;

		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		// When the NewT marker is visible, the chat tab is preset to Normal before the widget
		// opens.
		if (hudRSideMenu.GetChattingTarget().Find("NewT").gameObject.activeInHierarchy == true)
		{
			ManagerBase<UIManager>.Instance.SetTabIndex(UITabs.Chat, (int)ChatInzi.Tab.Normal);
		}

		ManagerBase<WidgetManager>.Instance.ShowWidget("Chat Widget");

		// Records the chat as read after opening it, then refreshes the new-chat icon.
		hudRSideMenu.UpdateLastChatTime();
		hudRSideMenu.UpdateNewChatIcon();
	}

	public void OnClickEmotion()
	{
		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal) return;

		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		ManagerBase<WidgetManager>.Instance.ShowWidget("Emotion Widget");
	}

	public void OnClickSetting()
	{
		ManagerBase<UIManager>.Instance.ChangeToGUIView("Setting Widget");
	}

	public void OnClickSurvey()
	{
		// Needs a survey list and IsSupportedSurvey; otherwise it alerts that the survey expired
		// and hides its button.
		if (ManagerBase<DataManager>.Instance.GetMyAvatar().SurveyList != null &&
		    ManagerBase<DataManager>.Instance.GetMyAvatar().IsSupportedSurvey())
		{
			ManagerBase<UIManager>.Instance.ChangeToGUIView("Survey Widget");
		}
		else
		{
			ManagerBase<WidgetManager>.Instance.Alert(AlertMessageType.Info, "Survey_Expired");
			hudSubMenu.HideSurveyButton();
		}
	}

	public void OnClickRanking()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal) return;

		ManagerBase<UIManager>.Instance.ChangeToGUIView<RankingWidget>("Ranking Widget", GUIViewOption.Default, (RankingWidget a) =>
			{
				a.SetFameRankingMode();
			}
		);
	}

	public void OnClickLoginEvent()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal) return;

		ManagerBase<UIManager>.Instance.ChangeToGUIView<LoginEventWidget>("Login Event Widget",
			GUIViewOption.Default,
			(LoginEventWidget a) => { a.SetForceActivateTab(PayEventType.Attendance, true); });
	}

	public void OnClickRandomBox()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal) return;

		ManagerBase<UIManager>.Instance.ChangeToGUIView("RandomBox Widget");
	}

	public void OnClickKeepnet()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal) return;
		
		var fishKeepnetList = ManagerBase<DataManager>.Instance.GetMyAvatar().Keepnet;

		// Shows the first Keepnet entry; an empty list passes zeros for reference, grade and size.
		if (fishKeepnetList.Count > 0)
		{
			var recentFish = fishKeepnetList[0];
			ManagerBase<UIManager>.Instance.ChangeState(new UIStateFishingResult(recentFish.FishRef, recentFish.FishGrade, recentFish.FishSize));
		}
		else
		{
			ManagerBase<UIManager>.Instance.ChangeState(new UIStateFishingResult(0, 0, 0));
		}
	}

	public void OnClickPondFishing()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal) return;

		// The pond fishing widget's startTab is chosen in the setup callback from the event menu's
		// pond-fishing view state.
		ManagerBase<UIManager>.Instance.ChangeToGUIView<PondFishingWidget>("Pond Fishing Widget", 
				GUIViewOption.Default,
				(PondFishingWidget a) =>
				{
					var viewState = GetEventMenu().GetCurrentPondFishingState();
					if (viewState == MainHUDEventMenu.PondFishingViewState.Rewardable)
					{
						a.startTab = 0;
					}
					else if (viewState == MainHUDEventMenu.PondFishingViewState.Playing)
					{
						if (townData.IsJoinedPondFishing(avatarData.ID) == true)
						{
							a.startTab = 0;
						}
						else
						{
							a.startTab = 0;
						}
					}
					else
					{
						a.startTab = 0;
					}
				});
	}

	public void OnClickBillingBox()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal) return;

		ManagerBase<UIManager>.Instance.ChangeToGUIView("Billing Box Widget");
	}

	public void OnClickBackToMyTown()
	{
		// Blocked during deco-FX mode; leaves toward the avatar's HomeTownID only from the Normal
		// state.
		if (IsDecoFXMode() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
		{
			SceneHelper.LeaveTown(ManagerBase<DataManager>.Instance.GetMyAvatar().HomeTownID);
		}
	}

	public void OnClickMailBox()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal) return;

		// Saves the opening time from NetworkManager.Now into local data before entering the
		// mailbox view.
		ManagerBase<DataManager>.Instance.GetLocal().SetData(key: PlayerLocalData.Key.Timestamp_MailBoxMenuOpen,
		                                                     now: ManagerBase<NetworkManager>.Instance.Now);

		ManagerBase<UIManager>.Instance.ChangeState(new UIStateGUIView("MailBox Widget"));
	}

	public void OnClickFriend()
	{
		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal ||
		    ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Tutorial)
		{
			// The Friend widget opens without dimming and closes when the background is touched.
			ManagerBase<UIManager>.Instance.ChangeState(new UIStateGUIView("Friend Widget", GUIViewOption.Default|GUIViewOption.NoDim|GUIViewOption.CloseOnTouchBG));
		}
	}

	public void OnClickCostume()
	{
		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal ||
		    ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Tutorial)
		{
			ManagerBase<UIManager>.Instance.ChangeState(new UIStateMyCostume());
		}
	}

	public void OnClickStorage()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() != UIState.Normal) return;

		ManagerBase<UIManager>.Instance.ChangeToGUIView<StorageWidget>("Storage Widget", GUIViewOption.Default, 
				(StorageWidget a) =>
				{
					a.hideTab = false;
				}
			);
	}

	public void OnClickAchieve()
	{
		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
		{
			ManagerBase<UIManager>.Instance.ChangeState(new UIStateGUIView("Achieve Widget"));
		}
	}
	
	public void OnClickRoseInfo()
	{
		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
		{
			ManagerBase<UIManager>.Instance.ChangeState(new UIStateGUIView("Rose Info Widget"));
		}
	}

	public void OnClickFieldPoint()
	{
		if (ManagerBase<UIManager>.Instance.IsActiveHudTips() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
		{
			ManagerBase<WidgetManager>.Instance.ShowWidget("Hudtip Field Point");
		}
	}

	public void OnClickInteriorPoint()
	{
		if (ManagerBase<UIManager>.Instance.IsActiveHudTips() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
		{
			ManagerBase<WidgetManager>.Instance.ShowWidget("Hudtip Interior Point");
		}
	}

	public void OnClickAddHeart()
	{
		if (ManagerBase<UIManager>.Instance.IsActiveHudTips() == true) return;

		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
		{
			ManagerBase<WidgetManager>.Instance.ShowWidget("Hudtip Heart");
		}
	}

	public void OnClickAddCoin()
	{
		// Each currency shop opens only from the Normal state and only when its shop widget is not
		// already active.
		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal &&
		    ManagerBase<WidgetManager>.Instance.IsWidgetActive("Coin Shop Widget") == false)
		{
			ManagerBase<UIManager>.Instance.ShowCoinShopWidget();
		}
	}

	public void OnClickAddCrystal()
	{
		if (ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal &&
		    ManagerBase<WidgetManager>.Instance.IsWidgetActive("Diamond Shop Widget") == false)
		{
			ManagerBase<UIManager>.Instance.ShowDiamondShopWidget();
		}
	}

	public void OnClickExitPreview()
	{
		SceneHelper.WarpBack();
	}

	/// <summary>
	/// Resets the icon to z = 0 and sets the camera yaw to 145, which puts the compass rotation in
	/// UpdateCompass at (145 − 145 − 0) % 360 = 0.
	/// </summary>
	public void OnClickCompass()
	{
		Transform compass = GetCompassTarget();
		compass.Rotate(Vector3.forward * -compass.localEulerAngles.z);
		CameraController cameraController = GameManager.Scene.CameraController;
		cameraController.SetYaw(145);
	}

	public void OnClickSkill()
	{
		ManagerBase<UIManager>.Instance.ChangeToGUIView("Skill Widget");
	}

    public void OnClickPlug()
    {
        GLink.sharedInstance().executeHome();
    }

	public void OnClickFacebook()
	{
		Application.OpenURL("https://www.facebook.com/examplegamepage");
	}

	public void OnClickSnsInvite()
	{
		// Opens the friend recommendation widget with its main-HUD flag set and tab index 1
		// selected.
		ManagerBase<UIManager>.Instance.ChangeToGUIView("Friend Recommend Widget", GUIViewOption.Default, (WidgetBase a) =>
			{
				(a as FriendRecommendWidget).IsMainHudeOpen = true;
				(a as FriendRecommendWidget).currentTab = 1;
			});
	}
}
