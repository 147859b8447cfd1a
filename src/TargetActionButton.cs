/*
 * Binds one target action to a button. UpdateView sets sprites, drag support, icon, state and the
 * new-item dot, and Update then re-reads the action's state each frame until SwitchToDragView
 * stops it. A click either shows a drag tooltip for a draggable button or sends a click event
 * carrying the action.
 */
using UnityEngine;
using QuavaRix;

/// <summary>
/// Guarantees the DragDropTargetActionItem that UpdateView and OnClick fetch with GetComponent.
/// </summary>
[RequireComponent(typeof(DragDropTargetActionItem))]
public class TargetActionButton : MonoBehaviour {

	public ITargetAction action;

	bool dragView;
	TButtonEnabler buttonEnabler;
	GameObject locked;

	void Awake()
	{
		buttonEnabler = GetComponent<TButtonEnabler>();
		// Lock holds the level label that UpdateState fills.
		locked = transform.Find("Lock").gameObject;
	}

	public void UpdateView(ITargetAction action, QuavaRix.Blueprint.TargetAction targetActionRef)
	{
		this.action = action;
		
		// button sprite
		UIButton butt = transform.GetComponent<UIButton>();
		if (action.GetDraggable() != null)
		{
			butt.normalSprite = "ActionIcon_NBg1On";
			butt.disabledSprite = "ActionIcon_NBg1Off";
			transform.Find("Arrow").gameObject.SetActive(true);
		}
		else
		{
			butt.normalSprite = "ActionIcon_NBg2On";
			butt.disabledSprite = "ActionIcon_NBg1Off";
			transform.Find("Arrow").gameObject.SetActive(false);
		}

		// set drag and drop
		bool dragDrop = (action != null && action.GetDraggable() != null);
		DragDropTargetActionItem ddItem = GetComponent<DragDropTargetActionItem>();
		ddItem.enabled = dragDrop;
		ddItem.cameraMoveAtEdge = true;

		// icon
		Texture icon = ResourceHelper.GetActionButtonTexture(targetActionRef.Name);
		// With or without a texture the button and its BG are activated; only the Icon child
		// depends on the lookup.
		if (icon != null)
		{
			Transform iconTr = transform.Find("Icon");
			iconTr.gameObject.SetActive(true);
			iconTr.GetComponent<UITexture>().mainTexture = icon;
			iconTr.GetComponent<UITexture>().MakePixelPerfect();
			gameObject.SetActive(true);
			transform.Find("BG").gameObject.SetActive(true);
		}
		else
		{
			transform.Find("Icon").gameObject.SetActive(false);
			gameObject.SetActive(true);
			transform.Find("BG").gameObject.SetActive(true);
		}
		
		// state
		UpdateState();
		
		// New Sign
		UpdateNewSign(targetActionRef.ID);
	}


	public void SwitchToDragView()
	{
		transform.Find("BG").gameObject.SetActive(false);
		transform.Find("Arrow").gameObject.SetActive(false);
		// Nothing in this class clears dragView, so from here Update stops polling the action's
		// state.
		dragView = true;
	}

	/// <summary>
	/// Calls action.UpdateState first so State and InactiveReason are current. An inactive action
	/// disables the button and shows the lock with the required level for NotEnoughLevel, the
	/// coming-soon mark for ComingSoon, and neither for other reasons; an active one enables it and
	/// hides both.
	/// </summary>
	void UpdateState ()
	{
		action.UpdateState();

		Transform comingSoon = transform.Find("ComingSoon");

		if (action.State == ActionState.Inactive)
		{
			buttonEnabler.enableButton = false;
			if (action.InactiveReason == ActionInactiveReason.NotEnoughLevel)
			{
				locked.SetActive(true);
				locked.transform.Find("Lv").GetComponent<UILabel>().text = StringUtil.GetLevel(action.LevLimit);
				comingSoon.gameObject.SetActive(false);
			}
			else if (action.InactiveReason == ActionInactiveReason.ComingSoon)
			{
				locked.SetActive(false);
				comingSoon.gameObject.SetActive(true);
			}
			else
			{
				locked.SetActive(false);
				comingSoon.gameObject.SetActive(false);
			}
		}
		else
		{
			buttonEnabler.enableButton = true;
			locked.SetActive(false);
			comingSoon.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// The dot shows for Achievement when any achievement is Closed, and for the cloth and
	/// furniture categories when a collection reward is available; AllCategory and other ids leave
	/// it hidden.
	/// </summary>
	void UpdateNewSign(string actionId)
	{
		bool newSign = false;
		MyAvatarData myAvatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
		
		switch (actionId)
		{
			case "Achievement":
				newSign = myAvatar.Achievements != null && myAvatar.Achievements.Exists(obj => obj.State == QuavaRix.AchievementState.Closed);
				break;
				
			case "ClothCategory":
				newSign = myAvatar.EnableRewardClothCollection();
				break;
			
			case "FurnitureCategory":
				newSign = myAvatar.EnableRewardFurnitureCollection();
				break;
			
			// 도우미, 연구실 버튼에 사용되지 않으므로 all 방 메뉴는 건너뜀.
			case "AllCategory":
				newSign = false;
				break;
			
			default:
				break;
		}
		
		transform.Find("Dot").gameObject.SetActive(newSign);
	}
	
	void Update()
	{
		if (dragView) return;

		UpdateState();
	}


	public void OnClick()
	{
		// A draggable button only shows the drag tooltip; otherwise the event is sent when the
		// player can act.
		if (GetComponent<DragDropTargetActionItem>().enabled==true)
		{
			(ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Message") as TooltipMessage).UpdateView("Tooltip_Drag", transform, 2);
		}
		else
		{
			if (!ManagerBase<UIManager>.Instance.IsPlayerActionable())
				return;

			ManagerBase<WorldEventManager>.Instance.SendEvent(E_WIDGET_EVENT.USER_ACTION_BUTTON_CLICKED, action);
		}
	}
	
	public void OnTargetActionPress()
	{
		// Any open drag tooltip is hidden as soon as the button is pressed.
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Message");

		if (action == null || action.GetDraggable() == null)
			return;
	}
	
	public void OnTargetActionRelease()
	{
		if (action == null || action.GetDraggable() == null)
			return;
	}
	
}
