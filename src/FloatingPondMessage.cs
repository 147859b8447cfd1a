/*
 * Shows the pond fishing alert text and runs the auto-fishing button. Play and Hide share msgType,
 * so a call with the current type does nothing. UpdatePondFishingAuto re-reads the auto-fishing
 * ticket count and redraws the button from it. A click goes through OnClickAutoFishing, which
 * either opens the ticket shop, turns auto mode off, or calls AutoPondFishing. AutoPondFishing
 * picks a random spot on the pond and then either starts fishing in place or walks the player
 * there first.
 */
using System;
using UnityEngine;
using Core;
using Talkative;
using LitJson;
using QuavaRix;
using QuavaRix.Blueprint;

public class FloatingPondMessage : MonoBehaviour
{
	const int autoFishingTicketRef = 3003;
	
	const string enableAuto = "Fishing_BtAuto2On";
	const string disableAuto = "Fishing_BtAuto2Off";

	/// <summary>
	/// Starts at None, so a first Play or Hide with that type returns early and changes
	/// nothing.
	/// </summary>
	PondAlertMessageType msgType = PondAlertMessageType.None;

	Transform translationT = null;
	UILabel messageLabel = null;
	public bool isAutoMode = false;

	int ticketCount = 0;

	/// <summary>
	/// Caches the Child transform and its Message label; every later lookup goes under Child, so
	/// the prefab must hold Child/Message and Child/R/ButtonAuto.
	/// </summary>
	void Awake()
	{
		translationT = transform.Find("Child");

		messageLabel = translationT.Find("Message").GetComponent<UILabel>();
	}
	
	// Use this for initialization
	void Start () {
		UpdatePondFishingAuto();

	}
	/// <summary>
	/// Refreshes ticketCount and the auto button: the label shows the count, the sprite and colour
	/// depend on whether any tickets remain, and the rotate tween is reset and replayed.
	/// AutoPondFishing relies on this call to update ticketCount before it checks it.
	/// </summary>
	void UpdatePondFishingAuto(){
		ticketCount = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefType(TicketType.PondFishingAuto);
		
		translationT.Find("R/ButtonAuto").GetComponent<UIButton>().isEnabled = true;
		translationT.Find("R/ButtonAuto/Label").GetComponent<UILabel>().text = ticketCount.ToNumberString();
		translationT.Find("R/ButtonAuto/Label").GetComponent<UILabel>().color = ticketCount > 0 ? new Color32(255, 255, 255, 255) : new Color32(255, 0, 0, 0);
		translationT.Find("R/ButtonAuto/Rotate").GetComponent<UISprite>().spriteName = ticketCount > 0 ? enableAuto : disableAuto;
		translationT.Find("R/ButtonAuto/Rotate").GetComponent<TweenRotation>().ResetToBeginning();
		translationT.Find("R/ButtonAuto/Rotate").GetComponent<TweenRotation>().Play(false);

		MainHUDWidget MainHUDWidgetTarget = ManagerBase<WidgetManager>.Instance.GetWidget<MainHUDWidget>("Main HUD Widget");

		// The button is shown unless the Main HUD widget exists and its sub menu is active.
		ShowAutoButton(MainHUDWidgetTarget == null || !MainHUDWidgetTarget.GetSubMenu().IsActive());
	}
	public bool isShowAuto(){
		return translationT.Find("R/ButtonAuto").gameObject.activeSelf;
	}
	
	/// <summary>
	/// Disabling this object destroys it, so deactivating it is permanent and a new instance is
	/// needed afterwards.
	/// </summary>
	void OnDisable()
	{
		Destroy(gameObject);
	}
	
	public void Play(PondAlertMessageType type, string stringID)
	{
		// A call with the current type returns early, so a second Play with a new stringID but the
		// same type keeps the old text.
		if(msgType == type)
		{
			return;
		}

		msgType = type;
		string stringTarget = StringUtil.GetUIString(stringID);

		messageLabel.text = stringTarget;

		// CutCoil messages are red; every other type is yellow.
		if(msgType == PondAlertMessageType.CutCoil)
		{
			messageLabel.color = Color.red;
		}
		else
		{
			messageLabel.color = Color.yellow;
		}
	}

	public void Hide(PondAlertMessageType type)
	{
		// Hide stores the given type, so a later Play with that same type is ignored until some
		// other type is set.
		if(msgType == type)
		{
			return;
		}

		msgType = type;

		messageLabel.text = string.Empty;
	}
	
	public PondAlertMessageType GetPondAlertMsgType()
	{
		return msgType;
	}
	
	public void ShowAutoButton(bool isShow)
	{
		translationT.Find("R/ButtonAuto").gameObject.SetActive(isShow);
	}

	// 낚시-자동버튼 클릭
	public void OnClickAutoFishing(){

		ticketCount = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefType(TicketType.PondFishingAuto);
		// With zero tickets the ticket shop opens on auto-fishing tickets, and its nextFunc
		// redraws the button when the shop calls it.
		if(ticketCount == 0){
			ManagerBase<UIManager>.Instance.ChangeToGUIView ("Ticket Shop Widget", GUIViewOption.Default, (WidgetBase a) =>    {
				(a as TicketShopWidget).ShopType = TicketShopType.PondFishingAuto;
				(a as TicketShopWidget).nextFunc = delegate{
					UpdatePondFishingAuto();
				};
			});

			return;
		}
		PlayerCharacter player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		UIStatePondFishing uiStatePondFishing = ManagerBase<UIManager>.Instance.GetUIStateBase () as UIStatePondFishing;

		// While the pond fishing state says it can't be cancelled, the click is ignored, whether
		// it would stop or start auto mode.
		if (uiStatePondFishing != null && !uiStatePondFishing.CanCancelFishing ())
			return;

		// A click while auto mode is on turns it off: the fishing state is force-cancelled, or,
		// outside that state, the player's path movement is stopped.
		if(isAutoMode){
			isAutoMode = false;
			UpdatePondFishingAuto();
			if(uiStatePondFishing != null){
				uiStatePondFishing.ForceCancelAutoFishing();
			}else{
				player.StopPathMove();
			}
			return;
		}
		AutoPondFishing();
	}
	
	public void AutoPondFishing(){
		UpdatePondFishingAuto();
		// UpdatePondFishingAuto has just re-read ticketCount; with none left the shop opens and
		// auto mode stays off.
		if(ticketCount <= 0){
			ManagerBase<UIManager>.Instance.ChangeToGUIView ("Ticket Shop Widget", GUIViewOption.Default, (WidgetBase widget) =>    {
				(widget as TicketShopWidget).ShopType = TicketShopType.PondFishingAuto;
			});
			isAutoMode = false;
			return;
		}
		
		isAutoMode = true;
		translationT.Find("R/ButtonAuto/Rotate").GetComponent<TweenRotation>().Play (true);
		Vector3 center = GameManager.Scene.GetGround ().pond.transform.Find ("WaterCollider").position;
		// Picks a random point within ±3 on x and ±2.5 on z of the water collider's centre, then
		// projects it onto the ground height layer.
		Vector3 pos = new Vector3 (center.x + UnityEngine.Random.Range (-3f, 3f), center.y, center.z + UnityEngine.Random.Range (-2.5f, 2.5f));
		
		Vector3 finalPos = MathFunctions.GetRayCastPhysicPosByPhysicPos(true, pos, LayerDef.maskForGroundHeight);

		PlayerCharacter player = ManagerBase<AvatarManager>.Instance.GetPlayerCharacter();
		Pond pond = GameManager.Scene.GetGround().pond;

		
		Vector3 targetPosPondCollider = pond.GetComponentInChildren<Collider> ().ClosestPointOnBounds (player.transform.position);

		
		Pond pondInstance = FindObjectOfType(typeof(Pond)) as Pond;
		
		
		// Within 1.5 units of the pond collider's bounds, the spot effect and fishing state start
		// at once; for example, 1.2 units away starts in place, and 4 units away walks first.
		if(Vector3.Distance (player.transform.position, targetPosPondCollider) < 1.5f)
		{
			GameObject prefab = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, 0, "FX_FishingSpot");
			prefab.transform.position = finalPos;
			ManagerBase<UIManager>.Instance.ChangeState(new UIStatePondFishing(prefab, pondInstance.pondFishSpawnPoint.position, false, true));
		}
		else
		{
			// The first callback starts fishing only if the contest is still running, the named
			// widget is found in auto mode, and the UI is in the Normal state. The second callback
			// clears this instance's auto mode when that widget is still in auto mode.
			player.MoveTo(finalPos, 1
			              , delegate
			              {
				FloatingPondMessage MainHUDWidgetTarget = ManagerBase<WidgetManager>.Instance.GetWidget<FloatingPondMessage>("Floating Pond Message");
				if (ManagerBase<DataManager>.Instance.GetTown().IsPondFishingStarted() && MainHUDWidgetTarget != null && MainHUDWidgetTarget.isAutoMode && ManagerBase<UIManager>.Instance.GetCurrentState() == UIState.Normal)
				{
					GameObject prefab = ResourceHelper.SpawnPrefab(E_BUNDLE_TYPE.FX, 0, "FX_FishingSpot");
					prefab.transform.position = finalPos;
					ManagerBase<UIManager>.Instance.ChangeState(new UIStatePondFishing(prefab, pondInstance.pondFishSpawnPoint.position, false, true));
				}
			}, delegate
			              {
				FloatingPondMessage MainHUDWidgetTarget = ManagerBase<WidgetManager>.Instance.GetWidget<FloatingPondMessage>("Floating Pond Message");
				if(MainHUDWidgetTarget != null && MainHUDWidgetTarget.isAutoMode)
				{
					isAutoMode = false;
					UpdatePondFishingAuto();
				}
			});
		}
	}
}
