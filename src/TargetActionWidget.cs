/*
 * Builds the action popup for the object the widget follows: one button per action offered by
 * UIManager's action controller, ordered by blueprint priority, then the grid and background are
 * sized to the button count. OnUpdateView destroys the old buttons, rebuilds buttonInfo, creates a
 * button per entry named after its ActionButtonID, and finally refreshes the info and reward
 * views. The public GetButton(ActionButtonID) depends on that naming, since it finds the created
 * child by the same string. Every helper reads the target through TFollowObject and expects an
 * Identity component on it.
 */
using UnityEngine;
using System.Collections.Generic;
using QuavaRix;
using QuavaRix.Blueprint;
using Core;

public class TargetActionWidget : PopupBaseType0 {

	/// <summary>
	/// Pairs a live action with its blueprint row so that sorting and button setup need only one
	/// table lookup per action.
	/// </summary>
	protected struct ButtonInfo
	{
		public ActionButtonID buttonID;
		/// <summary>
		/// May be null when the table lookup yields nothing; the sort in OnUpdateView places such
		/// entries last.
		/// </summary>
		public QuavaRix.Blueprint.TargetAction targetActionRef;
		public ITargetAction action;
	}

	/// <summary>
	/// Parent of every created button; ReleaseButtons destroys its children, and
	/// GetButton(ActionButtonID) searches them by name.
	/// </summary>
	private Transform buttons;
	
	private List<ButtonInfo> buttonInfo = new List<ButtonInfo>();
	
	private GameObject actionButtonPrefab = null;
	private GameObject itemChooseButtonPrefab = null;
	
	private UIGrid buttonGrid;
	
	/// <summary>
	/// Both prefabs load once here, so every GetButton(bool) call during a refresh instantiates
	/// from these cached objects.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	
		actionButtonPrefab = Resources.Load("Prefabs/Widgets/Target Action Button", typeof(GameObject)) as GameObject;
		itemChooseButtonPrefab = Resources.Load("Prefabs/Widgets/Storage Item Choose Button", typeof(GameObject)) as GameObject;
		
		buttons = transform.Find("Child/Buttons");
		
		SetupViewTransform(transform.Find("Child"));
		
		// Uses the same path as buttons, so the grid lays out exactly the children that
		// GetButton(bool) parents there.
		buttonGrid = transform.Find("Child/Buttons").GetComponent<UIGrid>();
	}
	
	protected override void OnUpdateView()
	{
		// Old buttons must go before new ones are added, or the grid would lay out both sets
		// together.
		ReleaseButtons();

		buttonInfo.Clear();
		
		foreach(ITargetAction action in UIManager.Instance.ActionCtrl.AvailiableActions) 
		{
			buttonInfo.Add(new ButtonInfo(){
				buttonID = action.ButtonID,
				targetActionRef = BlueprintStorage.Instance.Tables.TargetAction[action.ButtonID.ToString()],
				action = action
			});
		}
		
		// Orders by descending Priority; for example priorities 5 and 2 give 2 - 5 = -3, so the 5
		// comes first, and entries without a blueprint row sink to the end.
		buttonInfo.Sort(((ButtonInfo obj1, ButtonInfo obj2) => {

				if(obj1.targetActionRef == null)
				{
					if(obj2.targetActionRef == null)
						return 0;
					return 1;
				}
				
				if(obj2.targetActionRef == null)
					return -1;
		
				return obj2.targetActionRef.Priority - obj1.targetActionRef.Priority;

			}));

		int totalCount = buttonInfo.Count;
		
		foreach(ButtonInfo data in buttonInfo)
		{
			ActionButtonID buttonId = data.buttonID;
			Transform buttonTransform = null;

			// Item-choose actions get the storage item button with a quantity; every other action
			// uses the regular target action button.
			if(data.action.Context is UIContextItemChooseButton)
			{
				buttonTransform = GetButton(true);
				
				StorageItemChooseButton button = buttonTransform.GetComponent<StorageItemChooseButton>();
				button.name = buttonId.ToString();
				button.action = data.action;

				UIContextItemChooseButton context = (data.action.Context as UIContextItemChooseButton);
				// Refreshes the owned count first so that mineQty passed on the next line is
				// current.
				context.UpdateItemQty();
				button.SetupQty1(BlueprintStorage.Instance.Tables.Stuff[context.itemRefID], context.mineQty);
			}
			else
			{
				buttonTransform = GetButton(false);

				TargetActionButton button = buttonTransform.GetComponent<TargetActionButton>();
				button.name = buttonId.ToString();
				button.UpdateView(data.action, data.targetActionRef);
			}
		}
		
		// rebuild background
		if(totalCount < 3)
		{
			buttonGrid.transform.localPosition = Vector3.zero;
			buttonGrid.pivot = UIWidget.Pivot.Center;
			buttonGrid.maxPerLine = 3;
		}
		else
		{
			Transform targetTransform = GetComponent<TFollowObject>().Target;
			Identity identity = targetTransform.GetComponent<Identity>();

			// Talk-tree targets get a single row, with the background 150 wide per button; four
			// buttons give a width of 600.
			if(identity.instanceID.idType == IdentifierType.Talktree)
			{
				buttonGrid.transform.localPosition = Vector3.zero;
				buttonGrid.pivot = UIWidget.Pivot.Center;
				base.transform.Find("Child/Background").GetComponent<UISprite>().width = totalCount * 150;
				buttonGrid.maxPerLine = totalCount;
			}
			else
			{
				// Other targets wrap at three per row, and the height grows 120 per row plus 45;
				// five buttons make CeilToInt(5 / 3f) = 2 rows, so the height is 285.
				buttonGrid.pivot = UIWidget.Pivot.Bottom;
				base.transform.Find("Child/Background").GetComponent<UISprite>().width = 450;
				base.transform.Find("Child/Background").GetComponent<UISprite>().height = Mathf.CeilToInt(totalCount / 3f) * 120 + 45;
				buttonGrid.maxPerLine = 3;
			}
		}
		
		buttonGrid.Reposition();
		
		UpdateInfoView();
		UpdatePointView();
	}
	
	/// <summary>
	/// In tutorial mode the touch arrow pointing at this popup is hidden as it starts to close.
	/// </summary>
	protected override void OnBeginShrink()
	{
		if(UIManager.Instance.IsTutorialMode())
		{
			WidgetManager.Instance.HideWidget("Touch Arrow Surface Widget");
		}
	}
	
	private void UpdateInfoView()
	{
		Transform targetTransform = GetComponent<TFollowObject>().Target;
		Identity identity = targetTransform.GetComponent<Identity>();
		Transform infoTransform = transform.Find("Info");
		infoTransform.GetComponent<TargetActionInfoView>().UpdateView(identity, targetTransform);
	}

	private Transform GetButton(bool itemChoose)
	{
		GameObject buttonObject = Object.Instantiate(itemChoose ? itemChooseButtonPrefab : actionButtonPrefab) as GameObject;
		buttonObject.transform.parent = buttons;
		buttonObject.transform.localScale = new Vector3(1, 1, 1);
		buttonObject.transform.localPosition = Vector3.zero;
		
		return buttonObject.transform;
	}
	
	private void ReleaseButtons()
	{
		NGUITools.DestroyChildren(buttons);
	}
	
	/// <summary>
	/// Returns null when the ID is not among the current actions. Otherwise it returns the child
	/// named by ToString, which is only present after OnUpdateView has created it.
	/// </summary>
	public Transform GetButton(ActionButtonID refId)
	{
		foreach(ButtonInfo data in buttonInfo)
			if(data.buttonID == refId)
		{
				Transform buttonTransform = buttons.Find(data.buttonID.ToString());
				return buttonTransform;
		}
		
		return null;
	}

	/// <summary>
	/// The Reward child is optional. The interior point display shows only when the target is a
	/// house, the player is in their own town and house data exists; otherwise it is hidden.
	/// </summary>
	private void UpdatePointView()
	{
		Transform poinView = transform.Find("Reward");

		if(poinView == null)
			return;

		Transform targetTransform = GetComponent<TFollowObject>().Target;
		Identity identity = targetTransform.GetComponent<Identity>();

		bool visible = false;

		if(identity.instanceID.idType == IdentifierType.House && DataManager.Instance.IsInMyTown())
		{
			HouseData houseData = DataManager.Instance.GetMyHouse();
			if(houseData != null)
			{
				poinView.gameObject.SetActive(true);
				poinView.Find("Point/Label").GetComponent<UILabel>().text = houseData.InteriorPoint.ToNumberString();
				visible = true;
			}
		}

		poinView.gameObject.SetActive(visible);
	}

}
