using System.Collections.Generic;
using UnityEngine;
using QuavaRix;

/// <summary>
/// Opens and closes the screens. A widget is the prefab "Widgets/{widgetID}" loaded through
/// Resources, made once under the UI root and kept by its id until it is released or destroyed.
/// Widgets of the SingleLayerStackable layer mode stack: showing one hides the one under it, which
/// comes back when the top one closes.
/// </summary>
public class WidgetManager : ManagerBase<WidgetManager>
{
	public const string PrefabFolder = "Widgets/";

	private const float AlertSeconds = 2f;

	private readonly Dictionary<string, GameObject> widgets = new Dictionary<string, GameObject>();
	private readonly List<WidgetBase> stackWidgets = new List<WidgetBase>();

	private readonly List<UIPanel> backscreenPanels = new List<UIPanel>();
	private readonly List<GOAction> backscreenHandlers = new List<GOAction>();
	private GameObject backscreen;

	private UIRoot uiRoot;

	public SceneFXState sceneFXState;

	public override void UnloadGame()
	{
		foreach (GameObject go in this.widgets.Values)
		{
			if (go != null)
			{
				Object.Destroy(go);
			}
		}
		this.widgets.Clear();
		this.stackWidgets.Clear();
		this.backscreenPanels.Clear();
		this.backscreenHandlers.Clear();
	}

	/// <summary>
	/// True once the scene has a UI root for the widgets.
	/// </summary>
	public bool IsReady()
	{
		return this.GetUIRoot(false) != null;
	}

	public UIRoot GetUIRoot()
	{
		return this.GetUIRoot(true);
	}

	/// <summary>
	/// The scene's UI root; when the scene has none, one is made with a UI camera under it.
	/// </summary>
	private UIRoot GetUIRoot(bool create)
	{
		if (this.uiRoot == null)
		{
			this.uiRoot = Object.FindObjectOfType(typeof(UIRoot)) as UIRoot;
		}
		if (this.uiRoot == null && create)
		{
			GameObject root = new GameObject("UI Root");
			Object.DontDestroyOnLoad(root);
			this.uiRoot = root.AddComponent<UIRoot>();
			GameObject cameraObject = NGUITools.AddChild(root);
			cameraObject.name = "Camera";
			Camera camera = cameraObject.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 1f;
			cameraObject.AddComponent<UICamera>();
		}
		return this.uiRoot;
	}

	public Camera GetCamera()
	{
		UICamera uiCamera = this.GetUIRoot().GetComponentInChildren<UICamera>();
		return uiCamera != null ? uiCamera.cachedCamera : UICamera.currentCamera;
	}

	/// <summary>
	/// Height of the UI in its own units (the root's manual height).
	/// </summary>
	public int GetHeight()
	{
		return this.GetUIRoot().activeHeight;
	}

	/// <summary>
	/// Width of the UI in its own units: the height scaled by the screen's aspect.
	/// </summary>
	public int GetWidth()
	{
		return Mathf.RoundToInt(this.GetHeight() * (float)Screen.width / Screen.height);
	}

	/// <summary>
	/// Where the centre of the given rect may be for the whole rect to stay on the screen: the UI
	/// screen (centred on zero) less half the rect's size on each side.
	/// </summary>
	public Rect GetSafeRect(Rect rect)
	{
		float width = this.GetWidth();
		float height = this.GetHeight();
		return new Rect(-width / 2f + rect.width / 2f, -height / 2f + rect.height / 2f, width - rect.width, height - rect.height);
	}

	/// <summary>
	/// A new copy of the widget's prefab under the UI root, not kept by the manager: the caller
	/// destroys it with DestroyWidget.
	/// </summary>
	public GameObject SpawnWidget(string widgetID)
	{
		GameObject prefab = Resources.Load<GameObject>(PrefabFolder + widgetID);
		if (prefab == null)
		{
			Debug.LogError("No widget prefab: " + widgetID);
			return null;
		}
		GameObject go = NGUITools.AddChild(this.GetUIRoot().gameObject, prefab);
		go.name = widgetID;
		WidgetBase widget = go.GetComponent<WidgetBase>();
		if (widget != null)
		{
			widget.widgetID = widgetID;
		}
		return go;
	}

	public void DestroyWidget(GameObject go)
	{
		if (go == null)
		{
			return;
		}
		this.ReleaseWidget(go.name, go);
		Object.Destroy(go);
	}

	/// <summary>
	/// Forgets the widget kept under the id, if it is that object; the next GetWidget makes a new one.
	/// </summary>
	public void ReleaseWidget(string widgetID, GameObject go)
	{
		GameObject kept;
		if (this.widgets.TryGetValue(widgetID, out kept) && kept == go)
		{
			this.widgets.Remove(widgetID);
		}
		WidgetBase widget = go.GetComponent<WidgetBase>();
		if (widget != null)
		{
			this.stackWidgets.Remove(widget);
		}
	}

	/// <summary>
	/// The widget kept under the id, made from its prefab the first time: hidden, but for an
	/// expandable widget, which stays live so that its Start sets up (and hides) its view and its
	/// Update carries out the expand that Show asks for.
	/// </summary>
	public T GetWidget<T>(string widgetID) where T : Component
	{
		GameObject go = this.GetWidgetObject(widgetID);
		return go != null ? go.GetComponent<T>() : null;
	}

	private GameObject GetWidgetObject(string widgetID)
	{
		GameObject go;
		if (this.widgets.TryGetValue(widgetID, out go) && go != null)
		{
			return go;
		}
		go = this.SpawnWidget(widgetID);
		if (go != null)
		{
			if (go.GetComponent<WidgetBaseEx>() == null)
			{
				go.SetActive(false);
			}
			this.widgets[widgetID] = go;
		}
		return go;
	}

	public WidgetBase ShowWidget(string widgetID)
	{
		WidgetBase widget = this.GetWidget<WidgetBase>(widgetID);
		if (widget != null)
		{
			widget.Show();
		}
		return widget;
	}

	/// <summary>
	/// Shows the widget over the world object: a popup opens attached to it, any other widget
	/// follows it.
	/// </summary>
	public WidgetBase ShowWidget(string widgetID, Transform target)
	{
		WidgetBase widget = this.GetWidget<WidgetBase>(widgetID);
		if (widget == null)
		{
			return null;
		}
		WidgetBaseEx widgetEx = widget as WidgetBaseEx;
		if (widgetEx != null)
		{
			widgetEx.Expand(target);
			return widget;
		}
		widget.Show();
		TFollowObject follow = widget.GetComponent<TFollowObject>();
		if (follow != null)
		{
			follow.Target = target;
		}
		return widget;
	}

	public void HideWidget(string widgetID)
	{
		GameObject go;
		if (this.widgets.TryGetValue(widgetID, out go) && go != null)
		{
			WidgetBase widget = go.GetComponent<WidgetBase>();
			if (widget != null)
			{
				widget.Hide();
			}
			else
			{
				go.SetActive(false);
			}
		}
	}

	/// <summary>
	/// True when the widget exists and shows: an expandable widget counts while it is expanded.
	/// </summary>
	public bool IsWidgetActive(string widgetID)
	{
		GameObject go;
		if (!this.widgets.TryGetValue(widgetID, out go) || go == null || !go.activeInHierarchy)
		{
			return false;
		}
		WidgetBaseEx widgetEx = go.GetComponent<WidgetBaseEx>();
		return widgetEx == null || widgetEx.IsExpanded();
	}

	/// <summary>
	/// A stackable widget that shows goes on top of the stack; the one under it is hidden.
	/// </summary>
	public void PushStackWidget(WidgetBase widget)
	{
		this.stackWidgets.Remove(widget);
		if (this.stackWidgets.Count > 0)
		{
			this.stackWidgets[this.stackWidgets.Count - 1].SetInvisible();
		}
		this.stackWidgets.Add(widget);
	}

	/// <summary>
	/// Takes a closing widget off the stack. The top one gives way to the one under it, which shows
	/// again, and null is answered: the caller closes the widget. A widget covered by others is
	/// only taken off (it is already hidden) and is answered, so the caller leaves it as it is.
	/// </summary>
	public WidgetBase PopStackWidget(WidgetBase widget)
	{
		int index = this.stackWidgets.IndexOf(widget);
		if (index < 0)
		{
			return null;
		}
		this.stackWidgets.RemoveAt(index);
		if (index < this.stackWidgets.Count)
		{
			return widget;
		}
		if (this.stackWidgets.Count > 0)
		{
			this.stackWidgets[this.stackWidgets.Count - 1].SetVisible();
		}
		return null;
	}

	/// <summary>
	/// The stacked widgets redraw their views when they show next.
	/// </summary>
	public void SetDirtyStackWidgets()
	{
		foreach (WidgetBase widget in this.stackWidgets)
		{
			WidgetBaseEx widgetEx = widget as WidgetBaseEx;
			if (widgetEx != null)
			{
				widgetEx.SetDirtyView();
			}
		}
	}

	/// <summary>
	/// Puts the dimmed backscreen just under the panel; a touch on it runs the handler. The
	/// requests stack: HideBackscreen takes off the last one and the backscreen goes under the
	/// panel before it.
	/// </summary>
	public void ShowBackscreen(UIPanel panel, GOAction touchHandler = null, bool dim = true, bool fade = true)
	{
		this.backscreenPanels.Add(panel);
		this.backscreenHandlers.Add(touchHandler);
		this.UpdateBackscreen(dim);
	}

	public void HideBackscreen()
	{
		if (this.backscreenPanels.Count > 0)
		{
			this.backscreenPanels.RemoveAt(this.backscreenPanels.Count - 1);
			this.backscreenHandlers.RemoveAt(this.backscreenHandlers.Count - 1);
		}
		this.UpdateBackscreen(true);
	}

	private void UpdateBackscreen(bool dim)
	{
		if (this.backscreen == null)
		{
			this.backscreen = this.SpawnWidget("Backscreen");
			UIEventTrigger trigger = GOHelper.GetComponent<UIEventTrigger>(this.backscreen);
			trigger.onClick.Add(new EventDelegate(this.OnTouchBackscreen));
		}
		if (this.backscreenPanels.Count == 0)
		{
			this.backscreen.SetActive(false);
			return;
		}
		UIPanel top = this.backscreenPanels[this.backscreenPanels.Count - 1];
		UIPanel panel = this.backscreen.GetComponent<UIPanel>();
		if (panel != null && top != null)
		{
			panel.depth = top.depth - 1;
		}
		UIWidget dimWidget = this.backscreen.GetComponentInChildren<UIWidget>(true);
		if (dimWidget != null)
		{
			dimWidget.alpha = dim ? 0.6f : 0f;
		}
		this.backscreen.SetActive(true);
	}

	private void OnTouchBackscreen()
	{
		if (this.backscreenHandlers.Count > 0)
		{
			GOAction handler = this.backscreenHandlers[this.backscreenHandlers.Count - 1];
			if (handler != null)
			{
				handler.Do();
			}
		}
	}

	public void Alert(AlertMessageType type, string stringKey)
	{
		this.AlertWithString(Vector3.zero, type, StringUtil.GetUIString(stringKey));
	}

	public void Alert(Vector3 position, AlertMessageType type, string stringKey)
	{
		this.AlertWithString(position, type, StringUtil.GetUIString(stringKey));
	}

	/// <summary>
	/// The alert at a world position of the UI.
	/// </summary>
	public void AlertAt(Vector3 worldPosition, AlertMessageType type, string stringKey)
	{
		this.AlertWithString(GUIUtil.UIWorldToUIScreenPoint(worldPosition), type, StringUtil.GetUIString(stringKey));
	}

	public void AlertWithString(AlertMessageType type, string message)
	{
		this.AlertWithString(Vector3.zero, type, message);
	}

	/// <summary>
	/// Shows the message in a new "Alert Widget" at the UI position for two seconds. The label
	/// "Label" holds the text; the sprite "Icon" under it is named after the alert type.
	/// </summary>
	public void AlertWithString(Vector3 position, AlertMessageType type, string message)
	{
		GameObject alert = this.SpawnWidget("Alert Widget");
		if (alert == null)
		{
			return;
		}
		alert.transform.localPosition = position;
		alert.transform.Find("Label").GetComponent<UILabel>().text = message;
		Transform icon = alert.transform.Find("Icon");
		if (icon != null)
		{
			icon.GetComponent<UISprite>().spriteName = type.ToString();
		}
		alert.SetActive(true);
		LeanTween.delayedCall(AlertSeconds, () =>
		{
			if (alert != null)
			{
				Object.Destroy(alert);
			}
		});
	}

	/// <summary>
	/// The system message popup. A message that is already showing is counted instead of shown
	/// again. With a positive autoCloseInSec the popup closes by itself; closeHandler gets the
	/// popup when it closes.
	/// </summary>
	public void SysMessagePopup(SystemMessageWidget.MessageType type, string message, float autoCloseInSec = 0f, float activateButtonInSec = 0f, Core.Action<GameObject> closeHandler = null, object obj = null)
	{
		SystemMessageWidget widget = this.GetWidget<SystemMessageWidget>("System Message Widget");
		if (widget.CanAcceptMessage(message))
		{
			widget.SetRedundantMessage();
			return;
		}
		widget.autoCloseInSec = autoCloseInSec;
		widget.hideHandler = closeHandler;
		widget.SetCallback(view =>
		{
			view.SetMessageViewOnUpdateView(type, message);
			view.SetButtonTypeOnUpdateView(SystemMessageWidget.ButtonType.Okay, activateButtonInSec);
		}, null);
		widget.Show();
	}

	/// <summary>
	/// The payment popup for goods that are lacking: the missing item and coins are bought with
	/// crystals, then okHandler runs; cancelHandler runs when the player declines. A positive depth
	/// puts the popup at that panel depth (over the screen that asks).
	/// </summary>
	public void CrystalPayment(string textKey, MaterialItem needItem, int needCoin, int overrideCrystalCost, GOAction okHandler, GOAction cancelHandler = null, int depth = 0)
	{
		this.CrystalPaymentForGoods(textKey, needItem != null ? new List<MaterialItem> { needItem } : new List<MaterialItem>(), needCoin, overrideCrystalCost, okHandler, cancelHandler, depth);
	}

	/// <summary>
	/// As CrystalPayment, for several goods at once (the popup counts what is held of each).
	/// </summary>
	public void CrystalPaymentForGoods(string textKey, List<MaterialItem> needItems, int needCoin, int overrideCrystalCost, GOAction okHandler, GOAction cancelHandler = null, int depth = 0)
	{
		CrystalPaymentWidget widget = this.NewCrystalPayment();
		widget.text = StringUtil.GetUIString(textKey);
		widget.skipBuyMaterial = false;
		widget.overrideCrystalCost = overrideCrystalCost;
		widget.okHandler = okHandler;
		widget.cancelHandler = cancelHandler;
		this.SetDepth(widget, depth);
		widget.Show();
		widget.SetNeedGoods(needItems, needCoin);
	}

	/// <summary>
	/// The payment popup for one seed at the crop's crystal price; the seed itself is not bought,
	/// okHandler plants it. A positive depth puts the popup at that panel depth.
	/// </summary>
	public void CrystalPaymentForCrop(string textKey, MaterialItem seed, int crystalCost, GOAction okHandler, GOAction cancelHandler, int depth = 0)
	{
		CrystalPaymentWidget widget = this.NewCrystalPayment();
		widget.text = StringUtil.GetUIString(textKey);
		widget.skipBuyMaterial = true;
		widget.overrideCrystalCost = crystalCost;
		widget.okHandler = okHandler;
		widget.cancelHandler = cancelHandler;
		this.SetDepth(widget, depth);
		widget.Show();
		widget.SetNeedGoods(new List<MaterialItem> { seed }, 0);
	}

	/// <summary>
	/// A payment popup adds up the goods it is given only once (SetNeedGoods), so each payment gets
	/// a new one; an earlier one still open goes.
	/// </summary>
	private CrystalPaymentWidget NewCrystalPayment()
	{
		GameObject old;
		if (this.widgets.TryGetValue("CrystalPayment Widget", out old) && old != null)
		{
			this.ReleaseWidget("CrystalPayment Widget", old);
			UnityEngine.Object.Destroy(old);
		}
		return this.GetWidget<CrystalPaymentWidget>("CrystalPayment Widget");
	}

	/// <summary>
	/// Asks before the listed seeds or crops are used; the popup follows attachTarget when given.
	/// </summary>
	public void CropSeedConfirm(Transform attachTarget, List<int> items, GOAction okHandler, GOAction cancelHandler = null, int depth = 0)
	{
		CropSeedConfirmWidget widget = this.GetWidget<CropSeedConfirmWidget>("Crop Seed Confirm Widget");
		widget.items = items;
		widget.okHandler = okHandler;
		widget.cancelHandler = cancelHandler;
		this.SetDepth(widget, depth);
		widget.Expand(attachTarget);
	}

	private void SetDepth(Component widget, int depth)
	{
		UIPanel panel = widget.GetComponent<UIPanel>();
		if (depth > 0 && panel != null)
		{
			panel.depth = depth;
		}
	}

	/// <summary>
	/// The profile of an avatar, over the screen that is open.
	/// </summary>
	public void ShowAvatarInfo(long avatarID, bool isConnectFromFriend = false, bool isExistBackWidget = false)
	{
		MySocialInfoWidget widget = this.GetWidget<MySocialInfoWidget>("SocialInfo Widget");
		widget.avatarID = avatarID;
		widget.isConnectFromFriend = isConnectFromFriend;
		widget.isExistBackWidget = isExistBackWidget;
		widget.Show();
	}
}
