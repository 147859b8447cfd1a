/*
 * Scrollable seed picker for the targeted farm plot. UpdateDataSource builds buttonInfo from the
 * crop table: every seed the avatar's level unlocks, plus the locked seeds at the single lowest
 * locked level, ordered by level. OnUpdateView destroys the old buttons and builds one per entry.
 * It names each button by its index so GetButton(int) can find it, disables seeds the avatar
 * cannot afford, and restores the scroll position saved by the last shrink. Arrow clicks tween the
 * panel position and clip offset together, and UpdateWidgetState re-evaluates which arrows are
 * enabled.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;

using QuavaRix;
using QuavaRix.Blueprint;

public class CropSeedWidget : PopupBaseType0
{
	private Transform					buttons;
	private UIGrid						buttonGrid;
	private GameObject					buttonPrefab;
	/// <summary>
	/// GetButton takes a transform from this queue before it falls back to instantiating the
	/// prefab.
	/// </summary>
	private Queue<Transform>			freeButtons	= new Queue<Transform>();
	private List<ButtonInfo>			buttonInfo	= new List<ButtonInfo>();
	private List<TButtonEnabler>		buttonEnablers = new List<TButtonEnabler>();
	private List<Stuff>					seedStuffs	= new List<Stuff>();
	/// <summary>
	/// These hold the LeanTween ids of running scroll tweens, and 0 means idle; arrow clicks are
	/// ignored while either is nonzero, and the completion callbacks reset them to 0.
	/// </summary>
	private int							tweenPosID;
	private int							tweenClipID;
	/// <summary>
	/// The arrows and their side colliders are shown only when there are at least 5 seeds.
	/// </summary>
	private const int					MinCountForArrow	= 5;
	/// <summary>
	/// Sets the scroll distance of one arrow click; the right-edge formulas also treat it as the
	/// visible width of the list.
	/// </summary>
	private const int					AutoDragX			= 540;
	/// <summary>
	/// Because this field is static, the saved scroll position outlives the widget instance and is
	/// restored on the next open.
	/// </summary>
	private static float				lastScrollPos	= 0;
	private Transform					target;
	private TButtonEnabler				arrowButtonL;
	private TButtonEnabler				arrowButtonR;

	protected struct ButtonInfo
	{
		public Stuff stuffRef;
	}
	
	protected override void Awake()
	{
		base.Awake();

		buttonPrefab = Resources.Load("Prefabs/Widgets/Storage Item Choose Button", typeof(GameObject)) as GameObject;
		
		// Setup Slide View
		SetupViewTransform(transform.Find("Child"));
		buttons = transform.Find("Child/Panel/Buttons");
		buttonGrid = buttons.GetComponent<UIGrid>();
	}
	
	protected override void OnBeginExpand()
	{
		GameManager.Scene.CameraController.SetLookAtTarget(attachTarget);
	}

	private void UpdateDataSource()
	{
		target = GetComponent<TFollowObject>().Target;
		seedStuffs.Clear();
		
		int myLevel = ManagerBase<DataManager>.Instance.GetMyAvatar().Level;

		List<Stuff> lockedStuffs = new List<Stuff>();
		
		foreach (var crop in BlueprintStorage.Instance.Tables.Crop.Records)
		{			
			// The stuff table is indexed with the crop record's ID, so each crop's seed shares its
			// ID.
			Stuff stuff = BlueprintStorage.Instance.Tables.Stuff[crop.Value.ID];
			if ( stuff.LevLimit <= myLevel )
			{
				seedStuffs.Add(stuff);
			}
			else
			{
				lockedStuffs.Add(stuff);
			}
		}

		if (lockedStuffs.Count > 0)
		{
			// Sort by ascending lv.
			lockedStuffs.Sort((obj1, obj2) =>
			{
				return obj1.LevLimit - obj2.LevLimit;
			});
			
			// 판매하지 않으므로 리스트에 추가한다.
			short minLevelInLocked = lockedStuffs[0].LevLimit;						// Sorted lockedStuffs, so [0].LevLimit is minimum level.
			// Only the locked seeds at the lowest locked level are appended as previews. For
			// example, at level 5 with locked limits 7, 7 and 9, only the two level-7 seeds are
			// added.
			for (int i = 0; i < lockedStuffs.Count; ++i)
			{
				if (minLevelInLocked != lockedStuffs[i].LevLimit)					// Entry is added in order of min Level stuff.
				{
					continue;
				}

				seedStuffs.Add(lockedStuffs[i]);
			}
		}
		
		// Clear the button info list
		buttonInfo.Clear();
		
		for (int i = seedStuffs.Count - 1; i >= 0; i--)
		{
			// Add new button info
			buttonInfo.Add(
				new ButtonInfo
				{
					stuffRef = seedStuffs[i]
				});
		}

		// Lvevel 낮은 기준으로 해주세요~
		buttonInfo.Sort((obj1, obj2) =>
		{
			// List.Sort is not stable, so seeds that share a LevLimit can appear in any order.
			return obj1.stuffRef.LevLimit - obj2.stuffRef.LevLimit;
		});
	}
	
	protected override void OnUpdateView()
	{
		// Update Data Source for Seed Item
		UpdateDataSource();
		
		// Update Slide List Content
		ReleaseButtons();
		
		MyAvatarData avatarData = ManagerBase<DataManager>.Instance.GetMyAvatar();

		// Create Buttons
		buttonEnablers.Clear();
		for (int i = 0; i < buttonInfo.Count; i++)
		{
			ButtonInfo info = buttonInfo[i];

			// Create a new button with Instantiate prefab
			StorageItemChooseButton button = GetButton();
			// The index becomes the name, which GetButton(int refId) finds with Find.
			button.name = i.ToString();
			// The drag action carries the target plot and the seed's id.
			button.action = new FarmActionSeedCropDrag(new InputTarget(){target = target.gameObject, identity = target.GetComponent<Identity>()}, info.stuffRef.ID);
			button.target = target.gameObject;
			button.SetupStuffItem(info.stuffRef);
			buttonEnablers.Add(button.GetComponent<TButtonEnabler>());
			// A price above the coin balance disables the button; a price equal to the balance
			// stays enabled.
			if (info.stuffRef.Price > avatarData.Money.Coin)
			{
				button.GetComponent<TButtonEnabler>().enableButton = false;
			}
			else
			{
				button.GetComponent<TButtonEnabler>().enableButton = true;
			}
			
			// Setup delegate for single click
			UIEventTrigger uiEventTrigger = button.GetComponent<UIEventTrigger>();
			// Clicks are routed by method name to OnChooseCrop, with the button's gameObject as
			// the argument; Set replaces earlier delegates on the trigger.
			EventDelegate eventDelegate = new EventDelegate(this, "OnChooseCrop");
			eventDelegate.parameters[0] = new EventDelegate.Parameter(button, "gameObject");
			EventDelegate.Set(uiEventTrigger.onClick, eventDelegate);
			TDoubleClickButton.CheckUpdate(uiEventTrigger.gameObject);
			
			// Setup Scroll View for drag view
			button.GetComponent<UIDragScrollView>().scrollView = transform.Find("Child/Panel").GetComponent<UIScrollView>();
		}

		buttonGrid.repositionNow = true;
		
		arrowButtonL = viewTransform.Find("ArrowL").GetComponent<TButtonEnabler>();
		arrowButtonR = viewTransform.Find("ArrowR").GetComponent<TButtonEnabler>();
		viewTransform.Find("ArrowL").gameObject.SetActive(buttonInfo.Count >= MinCountForArrow);
		viewTransform.Find("BGColliderL").gameObject.SetActive(buttonInfo.Count >= MinCountForArrow);
		viewTransform.Find("ArrowR").gameObject.SetActive(buttonInfo.Count >= MinCountForArrow);
		viewTransform.Find("BGColliderR").gameObject.SetActive(buttonInfo.Count >= MinCountForArrow);
		
		// restore position
		var panelNode = buttonGrid.transform.parent;
		// The panel position and the clip offset move in opposite directions so the clip stays
		// over the same content; lastScrollPos is never positive.
		panelNode.localPosition = new Vector3(lastScrollPos, panelNode.localPosition.y, panelNode.localPosition.z);
		panelNode.GetComponent<UIPanel>().clipOffset = new Vector2(-lastScrollPos, 0);
	}
	
	protected override void OnBeginShrink()
	{
		if (ManagerBase<UIManager>.Instance.IsTutorialMode())
		{
			ManagerBase<WidgetManager>.Instance.HideWidget("Touch Arrow Surface Widget");
		}
		
		var panelNode = buttonGrid.transform.parent;
		// A positive x, meaning the list was pulled past its start, is saved as 0.
		lastScrollPos = panelNode.localPosition.x > 0 ? 0 : panelNode.localPosition.x; 
		
		if (tweenPosID != 0)
		{
			LeanTween.cancel(tweenPosID);
		}
		if (tweenClipID != 0)
		{
			LeanTween.cancel(tweenClipID);
		}
	}
	
	private StorageItemChooseButton GetButton()
	{
		StorageItemChooseButton button = null;

		// Free list for Storage Items. Because Storage Items is created many times.
		if (freeButtons.Count > 0)
		{
			Transform buttonTransform = freeButtons.Dequeue();
			button = buttonTransform.GetComponent<StorageItemChooseButton>();
			buttonTransform.transform.parent = buttons;
		}
		// Instatiate new button when needed
		else
		{
			GameObject newButtonObject = UnityEngine.Object.Instantiate(buttonPrefab) as GameObject;
			newButtonObject.transform.parent = buttons;
			button = newButtonObject.GetComponent<StorageItemChooseButton>();
		}
		// Scale and position are reset so reused and new buttons start the same before the grid
		// lays them out.
		button.transform.localScale = new Vector3(1f, 1f, 1f);
		button.transform.localPosition = Vector3.zero;
		button.gameObject.SetActive(true);
		
		return button;
	}
	
	private void ReleaseButtons()
	{
		NGUITools.DestroyChildren(buttons);
	}
	
	public void OnChooseCrop(GameObject button)
	{
	}
	
	public void OnClickClose()
	{
		if (!IsExpanded())
		{
			return;
		}

		Shrink();
	}

	private void OnNavigateBack()
	{
		ManagerBase<UIManager>.Instance.DeselectObject();
	}
	
	public void OnClickLeftArrow()
	{
		if (tweenPosID != 0 || tweenClipID != 0)
		{
			return;
		}
		
		SetCropPosition(false);
	}
	
	public void OnClickRightArrow()
	{
		if (tweenPosID != 0 || tweenClipID != 0)
		{
			return;
		}
		
		SetCropPosition(true);
	}

	protected override void UpdateWidgetState()
	{
		base.UpdateWidgetState();
		
		EnableArrow();
	}
	
	private void EnableArrow()
	{
		if (buttonGrid == null)
		{
			return;
		}

		if (arrowButtonL == null || arrowButtonR == null)
		{
			return;
		}

		if (!arrowButtonL.gameObject.activeInHierarchy || !arrowButtonR.gameObject.activeInHierarchy)
		{
			return;
		}

		var panel = buttonGrid.transform.parent.GetComponent<UIPanel>();
		// The left arrow is enabled once the list is scrolled at least 10 px from its start.
		arrowButtonL.enableButton = panel.clipOffset.x >= 10;

		// m is the left edge of the last cell. The right arrow stays enabled while the clip offset
		// is at most m + cellWidth - AutoDragX - 10. For example, with 8 seeds and a cellWidth of
		// 100, m is 700, the limit is 250, and offsets up to 250 enable it.
		float m = (buttonInfo.Count - 1) * buttonGrid.cellWidth;
		arrowButtonR.enableButton = m - AutoDragX + buttonGrid.cellWidth - 10 >= (panel.clipOffset.x);
	}
	
	private void SetCropPosition(bool isRight)
	{
		var panel = buttonGrid.transform.parent.GetComponent<UIPanel>();
		
		// Just in case, spring disable
		panel.transform.GetComponent<UIScrollView>().DisableSpring();
		
		// Scrolling right moves to the lesser of the end bound (maxPos - AutoDragX + cellWidth)
		// and one step ahead. For example, with 8 seeds and a cellWidth of 100, the bound is 260,
		// so a click at 0 gives min(260, 540) = 260. Scrolling left clamps at 0.
		int maxPos = (int)((buttonInfo.Count - 1) * buttonGrid.cellWidth);
		float currPos = panel.clipOffset.x;
		int newPos = 0;
		if (isRight)
		{
			newPos = Mathf.Min((int)(maxPos - AutoDragX + buttonGrid.cellWidth), (int)(currPos + AutoDragX));
		}
		else
		{
			newPos = Mathf.Max(0, (int)currPos - AutoDragX);
		}
		
		// Over 0.4 s the panel moves to -newPos while its clip offset tweens to +newPos, so the
		// visible window slides together with the content.
		tweenPosID = LeanTween.moveLocalX(panel.gameObject, -newPos, 0.4f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() =>
		{
			tweenPosID = 0;
		}).id;
		tweenClipID = LeanTween.value(panel.gameObject, (v) =>
		{
			panel.clipOffset = new Vector2(v, 0f);
		}, panel.clipOffset.x, (float)newPos, 0.4f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() =>
		{
			tweenClipID = 0;
		}).id;
	}
	
	/// <summary>
	/// Finds the button for a seed id through its index name; returns null when the seed is not
	/// listed.
	/// </summary>
	public Transform GetButton(int refId)
	{
		for (int i = 0; i < buttonInfo.Count; ++i)
		{
			if (buttonInfo[i].stuffRef.ID == refId)
			{
				Transform button = buttons.Find(i.ToString());
				return button;
			}
		}
		return null;
	}
}
