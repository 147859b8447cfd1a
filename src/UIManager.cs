using System.Collections.Generic;
using UnityEngine;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// The state machine of the town interface: one UIStateBase runs at a time, gets the touches from
/// InputManager and the world events, and its Update each frame. It also keeps what the screens
/// share: the selected world object and its actions, the item being dragged, the remembered tabs,
/// the tutorial's touch limits and the textures that show avatars on the screens.
/// </summary>
public class UIManager : ManagerBase<UIManager>, IUpdatable, InputListener, EventListener
{
	/// <summary>
	/// What the tutorial lets the player do next: place count items of refID from widgetID.
	/// </summary>
	public class TutorialWhitelistElement
	{
		public string widgetID;
		public string context;
		public int refID;
		public int count;
	}

	/// <summary>
	/// The actions that the selected object offers now (those not Unavailable), shown as buttons
	/// by the target action widget over it.
	/// </summary>
	public class TargetActionControl
	{
		public readonly List<ITargetAction> AvailiableActions = new List<ITargetAction>();

		public void ShowActionMenu(GameObject target)
		{
			this.AvailiableActions.Clear();
			foreach (Component component in target.GetComponents<Component>())
			{
				ITargetAction action = component as ITargetAction;
				if (action != null)
				{
					action.UpdateState();
					if (action.State != ActionState.Unavailable)
					{
						this.AvailiableActions.Add(action);
					}
				}
			}
			if (this.AvailiableActions.Count > 0)
			{
				ManagerBase<WidgetManager>.Instance.ShowWidget("Target Action Widget", target.transform);
			}
		}

		public void HideActionMenu()
		{
			this.AvailiableActions.Clear();
			ManagerBase<WidgetManager>.Instance.HideWidget("Target Action Widget");
		}
	}

	private static readonly string[] hudTipWidgets =
	{
		"Hudtip Field Point", "Hudtip Fish Feed", "Hudtip Heart", "Hudtip Interior Point", "Hudtip Letter",
		"Hudtip Package", "Hudtip Rose", "Hudtip Specialty", "Hudtip Watering",
	};

	private static readonly string[] sideWidgets =
	{
		"Quest Widget", "Chat Widget", "Emotion Widget",
	};

	private const int PictureSize = 256;

	private UIStateBase currentState;

	private readonly TargetActionControl actionCtrl = new TargetActionControl();
	private GameObject selectedObject;
	private GameObject exclusiveTouchTarget;
	private GameObject fishingTarget;

	private bool itemDragging;
	private bool cinematicMode;

	private readonly Dictionary<UITabs, int> tabIndices = new Dictionary<UITabs, int>();
	private StoreUIData storeUIData;
	private TutorialWhitelistElement tutorialWhitelist;
	private int pendingEventPopups;
	private bool newDwellerOrderSign;

	public Texture currentAvatarRT;
	public Texture residentAvatarRT;
	public Texture characterViewRT;
	public Texture dwellerViewRT;
	public Texture propStoreViewRT;

	public GameObject rankerCam;
	public Dictionary<int, GameObject> fameHallCamDic = new Dictionary<int, GameObject>();

	public TargetActionControl ActionCtrl
	{
		get
		{
			return this.actionCtrl;
		}
	}

	public override void Awake()
	{
		this.residentAvatarRT = new Texture2D(PictureSize, PictureSize);
		this.characterViewRT = new Texture2D(PictureSize, PictureSize);
		this.dwellerViewRT = new Texture2D(PictureSize, PictureSize);
		this.propStoreViewRT = new Texture2D(PictureSize, PictureSize);
		this.currentAvatarRT = this.residentAvatarRT;
		ManagerBase<InputManager>.Instance.AddInputListener(this, true);
		ManagerBase<WorldEventManager>.Instance.AddEventListener(this);
	}

	public override void UnloadTown()
	{
		this.ChangeState(new UIStateTransition());
		this.selectedObject = null;
		this.exclusiveTouchTarget = null;
		this.itemDragging = false;
		this.actionCtrl.AvailiableActions.Clear();
	}

	public void Update()
	{
		if (this.currentState != null)
		{
			this.currentState.Update();
		}
	}

	#region States

	/// <summary>
	/// Leaves the running state and enters the new one. A state that had set the camera itself
	/// gives it back to the default camera of the place.
	/// </summary>
	public void ChangeState(UIStateBase state)
	{
		UIStateBase previous = this.currentState;
		this.currentState = null;
		if (previous != null)
		{
			previous.Leave();
			if (previous.HasCameraStateControl() && GameManager.Scene != null && GameManager.Scene.MainCamera != null)
			{
				PlayerCamera playerCamera = GameManager.Scene.MainCamera.GetComponent<PlayerCamera>();
				if (playerCamera != null)
				{
					playerCamera.ResetState();
				}
			}
		}
		this.currentState = state;
		state.Enter();
	}

	/// <summary>
	/// Back to the plain town mode: the tutorial's mode while a tutorial plays.
	/// </summary>
	public void ChangeToBasicState()
	{
		this.ChangeState(new UIStateNormal());
	}

	public UIState GetCurrentState()
	{
		return this.currentState != null ? this.currentState.GetState() : UIState.Idle;
	}

	public UIStateBase GetUIStateBase()
	{
		return this.currentState;
	}

	public bool IsBasicState()
	{
		UIState state = this.GetCurrentState();
		return state == UIState.Normal || state == UIState.Tutorial;
	}

	public void ChangeToGUIView(string widgetID, GUIViewOption option = GUIViewOption.Default, Core.Action<WidgetBase> onShow = null)
	{
		this.ChangeToGUIView<WidgetBase>(widgetID, option, onShow);
	}

	/// <summary>
	/// Opens the screen as the GUI view state; onShow gets the widget before it shows.
	/// </summary>
	public void ChangeToGUIView<T>(string widgetID, GUIViewOption option, Core.Action<T> onShow) where T : WidgetBase
	{
		this.ChangeState(new UIStateGUIView(widgetID, option, widget =>
		{
			if (onShow != null)
			{
				onShow(widget as T);
			}
		}));
	}

	public bool IsMultiTargetSelectionMode()
	{
		return this.GetCurrentState() == UIState.SelectMultiTarget;
	}

	public bool IsCinematicMode()
	{
		return this.cinematicMode || this.GetCurrentState() == UIState.Cinematic;
	}

	public void SetCinematicMode(bool cinematic)
	{
		this.cinematicMode = cinematic;
		if (cinematic)
		{
			this.ChangeState(new UIStateCinematic());
		}
		else if (this.GetCurrentState() == UIState.Cinematic)
		{
			this.ChangeToBasicState();
		}
	}

	/// <summary>
	/// The camera follows touches only in the plain town mode.
	/// </summary>
	public bool IsAllowCameraMove()
	{
		return this.IsBasicState() && !this.cinematicMode;
	}

	/// <summary>
	/// The player may act on the world when no screen, drag or cutscene is in the way.
	/// </summary>
	public bool IsPlayerActionable()
	{
		return this.IsBasicState() && !this.itemDragging && !this.cinematicMode;
	}

	#endregion

	#region Tutorial

	public bool HasTutorial()
	{
		return ManagerBase<CutsceneManager>.Instance.HasTutorial();
	}

	public bool IsTutorialMode()
	{
		return ManagerBase<CutsceneManager>.Instance.IsPlaying && this.HasTutorial();
	}

	public TutorialState GetTutorialState()
	{
		QuavaRix.Tutorial tutorial = ManagerBase<DataManager>.Instance.GetMyAvatar().Tutorial;
		return tutorial != null ? tutorial.State : TutorialState.Closed;
	}

	public void SetTutorialWhitelist(TutorialWhitelistElement element)
	{
		this.tutorialWhitelist = element;
	}

	public TutorialWhitelistElement GetTutorialWhitelist()
	{
		return this.tutorialWhitelist ?? new TutorialWhitelistElement();
	}

	public void ClearTutorialWhitelist()
	{
		this.tutorialWhitelist = null;
	}

	/// <summary>
	/// While set, only this object (or its children) can be touched in the world.
	/// </summary>
	public void SetExclusiveTouchTarget(GameObject target)
	{
		this.exclusiveTouchTarget = target;
		ManagerBase<InputManager>.Instance.SetParams(target, 1000f, ~0);
	}

	public void ClearExclusiveTouchTarget()
	{
		this.exclusiveTouchTarget = null;
		ManagerBase<InputManager>.Instance.SetParams(null, 1000f, ~0);
	}

	/// <summary>
	/// A touchable marker on the ground where the player is to cast the fishing line, its look the
	/// child "FishingSpot".
	/// </summary>
	public GameObject SetFishingTarget(Vector3 position)
	{
		if (this.fishingTarget == null)
		{
			this.fishingTarget = new GameObject("Fishing Target");
			// The marker stands on the ground.
			this.fishingTarget.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
			new GameObject("FishingSpot").transform.SetParent(this.fishingTarget.transform, false);
		}
		this.fishingTarget.transform.position = position;
		this.fishingTarget.SetActive(true);
		return this.fishingTarget;
	}

	#endregion

	#region Selection and drag

	/// <summary>
	/// Selects a world object: its actions show as buttons over it.
	/// </summary>
	public void SelectTarget(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		this.DeselectObject();
		this.selectedObject = target;
		this.actionCtrl.ShowActionMenu(target);
	}

	public void DeselectObject()
	{
		if (this.selectedObject == null && this.actionCtrl.AvailiableActions.Count == 0)
		{
			return;
		}
		this.selectedObject = null;
		this.actionCtrl.HideActionMenu();
	}

	/// <summary>
	/// Selects the object unless it is the one already selected.
	/// </summary>
	public void TryToUpdateSingleTargetSelection(GameObject target)
	{
		if (target != this.selectedObject)
		{
			this.SelectTarget(target);
		}
	}

	/// <summary>
	/// Shows and selects the dweller that gives the time order.
	/// </summary>
	public void SelectTimeOrderNpc(int npcID)
	{
		NPC npc = ManagerBase<NPCManager>.Instance.GetNPC(npcID);
		if (npc == null)
		{
			return;
		}
		GameManager.Scene.CameraController.SetLookAtTarget(npc.transform);
		this.SelectTarget(npc.gameObject);
	}

	public void ItemDragStart()
	{
		this.itemDragging = true;
		this.actionCtrl.HideActionMenu();
	}

	/// <summary>
	/// The dragged item (a slot under the UI camera) sends the world touch under it on.
	/// </summary>
	public void ItemDragMove(Transform item)
	{
		if (!this.itemDragging)
		{
			return;
		}
		Vector3 screenPos = ManagerBase<WidgetManager>.Instance.GetCamera().WorldToScreenPoint(item.position);
		ManagerBase<InputManager>.Instance.GetCurrentDeveice().Touch(true, screenPos);
		ManagerBase<InputManager>.Instance.SetTouchBeginValid();
	}

	public void ItemDragRelease()
	{
		this.itemDragging = false;
		InputManager.TouchDevice device = ManagerBase<InputManager>.Instance.GetCurrentDeveice();
		device.Touch(false, device.position);
	}

	public bool IsItemDragging()
	{
		return this.itemDragging;
	}

	/// <summary>
	/// A press on a slot that may be dragged out into the world starts the drag.
	/// </summary>
	public void SetTouchBegin(bool begin)
	{
		this.itemDragging = begin;
	}

	#endregion

	#region Screens

	public void SetTabIndex(UITabs tab, int index)
	{
		this.tabIndices[tab] = index;
	}

	public int GetTabIndex(UITabs tab)
	{
		int index;
		return this.tabIndices.TryGetValue(tab, out index) ? index : 0;
	}

	/// <summary>
	/// The offset that the next opened panel scrolls to.
	/// </summary>
	public void SetPanelOffset(Vector2 offset)
	{
		this.PanelOffset = offset;
	}

	public Vector2 PanelOffset { get; private set; }

	public void SetStoreUIData(StoreUIData data)
	{
		this.storeUIData = data;
	}

	public StoreUIData GetStoreUIData()
	{
		return this.storeUIData;
	}

	public void ShowCoinShopWidget()
	{
		this.ChangeToGUIView("Coin Shop Widget");
	}

	/// <summary>
	/// From the town the crystal shop is a screen of its own; asked for by an open screen or popup
	/// (a shop, a payment) it opens over that one, which stays.
	/// </summary>
	public WidgetBase ShowDiamondShopWidget()
	{
		if (!this.IsBasicState())
		{
			return ManagerBase<WidgetManager>.Instance.ShowWidget("Diamond Shop Widget");
		}
		this.ChangeToGUIView("Diamond Shop Widget");
		return ManagerBase<WidgetManager>.Instance.GetWidget<WidgetBase>("Diamond Shop Widget");
	}

	public void ShowAvatarInfo(long avatarID)
	{
		this.ChangeToGUIView<MySocialInfoWidget>("SocialInfo Widget", GUIViewOption.Default, widget =>
		{
			widget.avatarID = avatarID;
			widget.isConnectFromFriend = false;
			widget.isExistBackWidget = false;
		});
	}

	/// <summary>
	/// A quest's steps, as a screen of its own: its close (the change back to the town mode) hides it.
	/// </summary>
	public void ShowQuestInfo(QuestData data)
	{
		this.ChangeToGUIView<QuestInfoWidget>("Quest Info Widget", GUIViewOption.CloseOnTouchBG, widget => widget.data = data);
	}

	/// <summary>
	/// The reward screen of a quest (or, with a null quest, of the time order); closeHandler runs
	/// when the player closes it.
	/// </summary>
	public void ShowQuestReward(QuestData data, Core.Action closeHandler, bool isTimeOrder = false, int timeOrderBoxNo = 0)
	{
		// A screen of its own, which the change back to the town mode on its close hides; the widget
		// sets its view up and expands in UpdateView.
		this.ChangeToGUIView<QuestRewardWidget>("Quest Reward Widget", GUIViewOption.Default, widget =>
		{
			widget.data = data;
			widget.closeHandler = closeHandler;
			widget.isTimeOrder = isTimeOrder || data == null;
			widget.timeOrderBoxNo = timeOrderBoxNo;
			widget.UpdateView();
		});
	}

	public void ShowNoticeWidget()
	{
		ManagerBase<WidgetManager>.Instance.ShowWidget("Notice Widget");
	}

	/// <summary>
	/// An event popup waits until the player is back in the plain town mode.
	/// </summary>
	public void AddEventPopup()
	{
		this.pendingEventPopups++;
		this.ShowPendingEventPopups();
	}

	private void ShowPendingEventPopups()
	{
		if (this.pendingEventPopups > 0 && this.IsBasicState())
		{
			this.pendingEventPopups = 0;
			// The line tells of the events going on; with none there is nothing to tell.
			if (ManagerBase<DataManager>.Instance.GetMyAvatar().EventData.EventList.Count > 0)
			{
				Notice2Widget notice = ManagerBase<WidgetManager>.Instance.ShowWidget("Notice2 Widget") as Notice2Widget;
				notice.SetNoticeString(StringUtil.GetUIString("Notice_EventUpdated"));
			}
		}
	}

	/// <summary>
	/// A line on the screen telling that a posy was sent.
	/// </summary>
	public void LineNotiPosy(string senderNickname, string receiverNickname, int ticketRef, int ticketCount)
	{
		WidgetBase widget = ManagerBase<WidgetManager>.Instance.ShowWidget("Line Noti Posy Widget");
		widget.transform.Find("Label").GetComponent<UILabel>().text = StringUtil.GetUIString("Line_Noti_Posy", senderNickname, receiverNickname, ticketCount);
	}

	public void HideSideWidgets(bool hideQuest, bool hideChat = true)
	{
		foreach (string widgetID in sideWidgets)
		{
			if ((widgetID == "Quest Widget" && !hideQuest) || (widgetID == "Chat Widget" && !hideChat))
			{
				continue;
			}
			ManagerBase<WidgetManager>.Instance.HideWidget(widgetID);
		}
	}

	public bool IsActiveHudTips()
	{
		foreach (string widgetID in hudTipWidgets)
		{
			if (ManagerBase<WidgetManager>.Instance.IsWidgetActive(widgetID))
			{
				return true;
			}
		}
		return false;
	}

	public void HideHudTips()
	{
		foreach (string widgetID in hudTipWidgets)
		{
			if (ManagerBase<WidgetManager>.Instance.IsWidgetActive(widgetID))
			{
				ManagerBase<WidgetManager>.Instance.HideWidget(widgetID);
			}
		}
	}

	public void HidePositionIndicator()
	{
		ManagerBase<WidgetManager>.Instance.HideWidget("Position Indicator");
	}

	/// <summary>
	/// The barn or silo is full: the player is told so and offered its upgrade (StorageFullWidget).
	/// </summary>
	public void StorageFull(StuffType storageType)
	{
		this.ChangeToGUIView<StorageFullWidget>("Storage Full Widget", GUIViewOption.Default, widget => widget.storageType = storageType);
	}

	/// <summary>
	/// As StorageFull, over the screen that is open.
	/// </summary>
	public void StorageFullOnGUI(StuffType storageType)
	{
		StorageUpgradeWidget widget = ManagerBase<WidgetManager>.Instance.GetWidget<StorageUpgradeWidget>("StorageUpgrade Widget");
		widget.isSeed = storageType == StuffType.Silo;
		widget.Show();
	}

	/// <summary>
	/// Dwellers' orders with a reward waiting, and new order signs, light the quest slot's dot.
	/// </summary>
	public bool IsNewOrderReward()
	{
		// A resident order whose reward time has come waits to be collected.
		return ManagerBase<DataManager>.Instance.GetTown().DwellerOrders.Exists(o => o.RewardAt <= ManagerBase<NetworkManager>.Instance.Now);
	}

	public bool IsNewDwellerOrderSign()
	{
		return this.newDwellerOrderSign;
	}

	/// <summary>
	/// Set when a dweller brings a new order, cleared when the player opens the orders.
	/// </summary>
	public void SetNewDwellerOrderSign(bool sign)
	{
		this.newDwellerOrderSign = sign;
	}

	/// <summary>
	/// Tells the player what became of a step of the start-up and connection flow; closing the
	/// message of a failed step tries again from the front end (a failed purchase only tells).
	/// </summary>
	public void ProcessSystemResult(SystemResult result)
	{
		if (result.resultCode == SystemResultCode.Success)
		{
			return;
		}
		SystemResultWithMessage withMessage = result as SystemResultWithMessage;
		string message = withMessage != null && !string.IsNullOrEmpty(withMessage.message)
			? withMessage.message
			: StringUtil.GetAppUIString("SystemResult_" + result.resultCode);
		SystemMessageWidget.MessageType type = result.resultCode == SystemResultCode.EntryPoint_UnderMaintenance
			? SystemMessageWidget.MessageType.Maintenence
			: SystemMessageWidget.MessageType.Error;
		Core.Action<GameObject> retry = null;
		if (result.resultCode < SystemResultCode.AppleAppStore_PurchaseProductItemFailed)
		{
			retry = (go) => SceneHelper.BackToFrontendMenu();
		}
		ManagerBase<WidgetManager>.Instance.SysMessagePopup(type, message, closeHandler: retry);
	}

	#endregion

	#region Avatar pictures

	/// <summary>
	/// The resident's picture is the one the HUD shows.
	/// </summary>
	public void PrepareResidentAvatarPicture()
	{
		this.currentAvatarRT = this.residentAvatarRT;
	}

	/// <summary>
	/// Takes the player's avatar anew into the resident's picture (after a change of looks).
	/// </summary>
	public void TakeMyAvatarPicture()
	{
		this.residentAvatarRT = new Texture2D(PictureSize, PictureSize);
		this.currentAvatarRT = this.residentAvatarRT;
		MainHUDWidget hud = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");
		if (hud != null && hud.gameObject.activeSelf)
		{
			MainHUDWidget.SetDirtyView();
		}
	}

	/// <summary>
	/// The ranking's avatar is dressed in its looks in front of the ranker camera, at the screen
	/// point of its slot.
	/// </summary>
	public void StartRankerLookView(CharacterAppearenceData appearence, Vector3 screenPos)
	{
		this.rankerCam = this.StartLookView(this.rankerCam, "Ranker Camera", appearence, screenPos);
	}

	public void StopRankerLookView()
	{
		if (this.rankerCam != null)
		{
			this.rankerCam.SetActive(false);
		}
	}

	public void StartFameHallLookView(CharacterAppearenceData appearence, Vector3 screenPos, int index)
	{
		GameObject cam;
		this.fameHallCamDic.TryGetValue(index, out cam);
		this.fameHallCamDic[index] = this.StartLookView(cam, "Fame Hall Camera " + index, appearence, screenPos);
	}

	public void StopFameHallLookView(int index)
	{
		GameObject cam;
		if (this.fameHallCamDic.TryGetValue(index, out cam) && cam != null)
		{
			cam.SetActive(false);
		}
	}

	/// <summary>
	/// The fame hall avatar plays the animation.
	/// </summary>
	public void StartFameHallAnim(int index, string animName)
	{
		GameObject cam;
		if (this.fameHallCamDic.TryGetValue(index, out cam) && cam != null)
		{
			Animation animation = cam.GetComponentInChildren<Animation>();
			if (animation != null)
			{
				animation.Play(animName);
			}
		}
	}

	private GameObject StartLookView(GameObject cam, string name, CharacterAppearenceData appearence, Vector3 screenPos)
	{
		if (cam == null)
		{
			cam = new GameObject(name);
			cam.AddComponent<Camera>();
		}
		cam.transform.position = screenPos;
		GOHelper.GetComponent<AvatarLookView>(cam).avatarAppearence = appearence;
		cam.SetActive(true);
		return cam;
	}

	#endregion

	#region Input

	public bool OnTouchDirect(RaycastHit hitInfo)
	{
		return this.currentState != null && this.currentState.OnTouchDirect(hitInfo);
	}

	public InputResult OnTouchBegin(GameObject hitObject, Ray ray, Vector3 screenPos)
	{
		return this.currentState != null ? this.currentState.OnTouchBegin(hitObject, ray, screenPos) : InputResult.Fallback;
	}

	public InputResult OnTouchMove(Ray ray, Vector3 screenPos)
	{
		return this.currentState != null ? this.currentState.OnTouchMove(ray, screenPos) : InputResult.Fallback;
	}

	public InputResult OnTouchEnd(Ray ray, Vector3 screenPos)
	{
		// A slot dragged out into the world (SetTouchBegin) is let go with the touch.
		this.itemDragging = false;
		return this.currentState != null ? this.currentState.OnTouchEnd(ray, screenPos) : InputResult.Fallback;
	}

	public InputResult OnZoom(float zoom_rate)
	{
		return this.currentState != null ? this.currentState.OnZoom(zoom_rate) : InputResult.Fallback;
	}

	public InputResult OnRotate(float delta_angle)
	{
		return this.currentState != null ? this.currentState.OnRotate(delta_angle) : InputResult.Fallback;
	}

	public bool OnMessage(EventBase msg)
	{
		this.ShowPendingEventPopups();
		return this.currentState != null && this.currentState.OnMessage(msg);
	}

	#endregion
}
