using System.Collections.Generic;
using Core;
using QuavaRix;
using UnityEngine;
using QuavaRix.Blueprint;

/// <summary>
/// Shows the current time order: up to four supply boxes with owned versus needed counts, the
/// order's equipment, furniture and fame reward, an expiry timer and the requesting NPC. Tapping a
/// box opens a tooltip whose two buttons are rebound to supply, buy the shortfall with crystals, or
/// jump to a shortcut, depending on whether enough items are owned. Supplying walks the camera to
/// the NPC and opens the dialog for that box. The button's object name ("1" to "4") carries the box
/// number between handlers, and isRequestLock, set by SendSupply and cleared only by UpdateView,
/// blocks further clicks once a supply has started.
/// </summary>
public class TimeOrderSupplyWidget: PopupBaseType1
{
	public Transform actions;
	public Transform reward;
	public Transform tooltip;
	public TTimer timer;
	public UILabel title;
	public UITexture npcView;
	bool isRequestLock = false;

	protected override void Start()
	{
		base.Start();
		SetupViewTransform(transform.Find("Child"));
	}
	
	protected override void OnUpdateView()
	{
		UpdateView();
	}
	
	void UpdateView()
	{
		// Clearing here is the only place the lock from SendSupply is released, so it lasts until
		// the next refresh.
		isRequestLock = false;
		
		tooltip.gameObject.SetActive(false);

		QuavaRix.TimeOrder timeOrder = QuestManager.Instance.TimeOrderData.TimeOrder;

		QuavaRix.Blueprint.TimeOrder timeOrderRef = BlueprintStorage.Instance.Tables.TimeOrder[timeOrder.TimeOrderRef];

		// Slots are fixed children named 1 to 4; slots beyond BoxList.Count are hidden.
		for(int i = 0; i<4; i++)
		{
			Transform action = actions.Find("Grid/" + (i + 1).ToString());
			action.gameObject.SetActive(timeOrder.BoxList.Count > i);

			Transform icon = action.Find("Icon");

			if(action.gameObject.activeSelf)
			{
				QuavaRix.TimeOrderBox box = timeOrder.BoxList[i];

				QuavaRix.Blueprint.Stuff stuffRef = BlueprintStorage.Instance.Tables.Stuff[box.ItemRef];

				// Closed boxes show only the check mark, and their icon and click handler are not
				// set up.
				icon.gameObject.SetActive(box.BoxState != TimeOrderBoxState.Closed);
				action.Find("Check").gameObject.SetActive(box.BoxState == TimeOrderBoxState.Closed);

				if(icon.gameObject.activeSelf)
				{
					icon.GetComponent<UITexture>().mainTexture = ResourceHelper.GetStuffIconTextureById(box.ItemRef);
					// Barn-type stuff is counted in the stuff storage; everything else is counted
					// in the seed storage.
					int itemCount = (stuffRef.Type == StuffType.Barn) ?
						DataManager.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(box.ItemRef, null) : DataManager.Instance.GetMyAvatar().SeedStorage.FindItemByRefID(box.ItemRef, null);


					string countStr = string.Format("{0}/{1}", itemCount, box.ItemCount);

					// Marks a shortfall with an NGUI color tag, so 3 owned of 5 needed renders as
					// "[FC321D]3[-]/5".
					if(itemCount < box.ItemCount)
						countStr = string.Format("[FC321D]{0}[-]/{1}", itemCount, box.ItemCount);


					icon.Find("Count").GetComponent<UILabel>().effectColor = new Color(77 /255f, 0, 5 /255f);
					icon.Find("Count").GetComponent<UILabel>().text = countStr;

					UIEventTrigger eventTrigger = icon.Find("Box").GetComponent<UIEventTrigger>();
					
					// The slot's game object is passed as the parameter so OnClickBox can read the
					// box number from its name.
					EventDelegate newEventDelegate = new EventDelegate(this, "OnClickBox");
					newEventDelegate.parameters[0] = new EventDelegate.Parameter()
						{
							obj = action,
							field = "gameObject"
						};
					
					EventDelegate.Set(eventTrigger.onClick, newEventDelegate );
				}
			}
		}

		reward.Find("Item").GetComponent<TItemView>().SetItem(0,0,0, null, timeOrderRef.EquipmentReward, timeOrderRef.FurnitureReward, null, null, null);
	
		reward.Find("Fame/Value").GetComponent<UILabel>().text = timeOrderRef.Fame.ToNumberString();
		
		timer.StartTimer(timeOrder.ExpireAt, false);

		QuavaRix.Blueprint.Npc npcRef = BlueprintStorage.Instance.Tables.Npc[timeOrderRef.NpcID];

		npcView.mainTexture = ResourceHelper.GetNpcIconTexture(npcRef.Name);

		title.text = timeOrderRef.L10N().Title;
	}
	
	public void OnClickClose()
	{
		if(isRequestLock)
			return;
		
		UIManager.Instance.ChangeToBasicState();
	}

	void OnNavigateBack()
	{
		OnClickClose();
	}

	public void OnClickBox(GameObject button)
	{
		if(isRequestLock)
			return;
		
		tooltip.localPosition = button.transform.localPosition + new Vector3(-100, 0f, 0f);
		tooltip.gameObject.SetActive(true);

		// Treats the slot name as a one-based position in BoxList, so slot "2" reads BoxList[1].
		short index = short.Parse(button.name);

		QuavaRix.TimeOrder timeOrder = QuestManager.Instance.TimeOrderData.TimeOrder;

		QuavaRix.Blueprint.TimeOrder timeOrderRef = BlueprintStorage.Instance.Tables.TimeOrder[timeOrder.TimeOrderRef];

		QuavaRix.TimeOrderBox box = timeOrder.BoxList[index - 1];

		QuavaRix.Blueprint.Stuff stuffRef = BlueprintStorage.Instance.Tables.Stuff[box.ItemRef];

		int itemCount = (stuffRef.Type == StuffType.Barn) ?
				DataManager.Instance.GetMyAvatar().StuffStorage.FindItemByRefID(box.ItemRef, null) : DataManager.Instance.GetMyAvatar().SeedStorage.FindItemByRefID(box.ItemRef, null);

		// With enough items both tooltip buttons supply; otherwise Supply offers a crystal payment
		// for the missing goods and ShortCut leads to where the item is obtained.
		string onClickMethod = itemCount >= box.ItemCount ? "OnClickSupply" : "OnClickNotEnough";

		UIEventTrigger eventTrigger = tooltip.Find("Supply").GetComponent<UIEventTrigger>();
					
		EventDelegate newEventDelegate = new EventDelegate(this, onClickMethod);
		newEventDelegate.parameters[0] = new EventDelegate.Parameter()
		{
			obj = button,
			field = "gameObject"
		};

		EventDelegate.Set(eventTrigger.onClick, newEventDelegate );


		onClickMethod = itemCount >= box.ItemCount ? "OnClickSupply" : "OnClickShortCut";
		
		eventTrigger = tooltip.Find("ShortCut").GetComponent<UIEventTrigger>();
		
		newEventDelegate = new EventDelegate(this, onClickMethod);
		newEventDelegate.parameters[0] = new EventDelegate.Parameter()
		{
			obj = button,
			field = "gameObject"
		};
		
		EventDelegate.Set(eventTrigger.onClick, newEventDelegate );

		UILabel itemCountLabel = tooltip.Find("Item/Count").GetComponent<UILabel>();

		string countStr = string.Format("{0}/{1}", itemCount, box.ItemCount);
		
		itemCountLabel.effectColor = new Color(77 /255f, 0, 5 /255f);
		itemCountLabel.text = countStr;

		// Rewards are per-unit values times the required count; 10 experience per item with 5
		// required shows 50.
		tooltip.Find("Reward/Exp/Text").GetComponent<UILabel>().text = (stuffRef.TimeOrderExp * box.ItemCount).ToNumberString();
		tooltip.Find("Reward/Coin/Text").GetComponent<UILabel>().text = (stuffRef.TimeOrderCoin * box.ItemCount).ToNumberString();
	
		tooltip.Find("Desc").GetComponent<UILabel>().text = StringUtil.GetUIString("TimeOrder_BoxLabel", stuffRef.L10N().ExtName, box.ItemCount.ToString());

		tooltip.Find("Item/Label").GetComponent<UILabel>().text = stuffRef.L10N().ExtName;

	}

	public void OnClickTooltip()
	{
		tooltip.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closes the widget first, which does nothing while a supply request holds the lock. If the
	/// shortcut to the item fails and the player is not outdoors, the player is pointed to the warp
	/// instead.
	/// </summary>
	public void OnClickShortCut(GameObject button)
	{
		OnClickClose();
		int index = int.Parse(button.name);
		
		QuavaRix.TimeOrder timeOrder = QuestManager.Instance.TimeOrderData.TimeOrder;

		QuavaRix.TimeOrderBox box = timeOrder.BoxList[index - 1];
		
		if(ShortCutHelper.DoShortCut(QuavaRix.Blueprint.QuestShortCutType.Stuff, box.ItemRef) == true
		   				|| DataManager.Instance.IsOutdoor())
		{
		}
		else
		{
			ShortCutHelper.ShowArrowAtWarp();
		}
	}

	public void OnClickSupply(GameObject button)
	{
		if(isRequestLock)
			return;

		short boxNo = short.Parse(button.name);

		QuavaRix.TimeOrder timeOrder = QuestManager.Instance.TimeOrderData.TimeOrder;

		if(timeOrder == null)
			return;

		// Matches by BoxNo rather than list position; a missing order or box ends the click
		// silently.
		QuavaRix.TimeOrderBox box = timeOrder.BoxList.Find((TimeOrderBox a) => {return a.BoxNo == boxNo;});
		
		if(box == null)
			return;

		// When supplying would use up the player's crop, a confirmation is shown one panel depth
		// above this widget, and SendSupply runs from its OnAlways callback.
		if(DataHelper.IsEmptyCropAfterSupply(box.ItemRef, box.ItemCount))
		{
			List<int> cropList = new List<int>();
			cropList.Add(box.ItemRef);
			WidgetManager.Instance.CropSeedConfirm(null, cropList, GOAction.New().OnAlways(
				new Action( () => { SendSupply(boxNo); } )), null, GetComponent<UIPanel>().depth + 1);
		}
		else
		{
			SendSupply(boxNo);
		}
	}
	
	void SendSupply(int boxNo)
	{
		if(isRequestLock)
			return;

		// Set before any state change so that close, box and supply clicks are all ignored from
		// here on.
		isRequestLock = true;

		// 공급 NPC로
		QuavaRix.TimeOrder timeOrder = QuestManager.Instance.TimeOrderData.TimeOrder;
		
		QuavaRix.Blueprint.TimeOrder timeOrderRef = BlueprintStorage.Instance.Tables.TimeOrder[timeOrder.TimeOrderRef];

		NPC npc = NPCManager.Instance.GetNPC(timeOrderRef.NpcID);

		// Without an active NPC in the scene, the UI returns to the basic state and the shortcut
		// heads toward the NPC instead.
		if(npc != null && npc.gameObject.activeSelf)
		{
			UIManager.Instance.ChangeState(new UIStateFocusTargetAndMoveTo(npc.transform, 1.5f, (Transform obj) =>
				{
					// A non-null transform means the focus-and-move step reached the NPC, so the
					// dialog opens with this order and box number; otherwise it falls back to the
					// NPC shortcut.
					if(obj != null)
					{
						Talk talk = npc.GetComponent<Talk>();

						UIManager.Instance.ChangeState(new UIStateDialog(talk, npc.identity));

						DialogWidget dialog = WidgetManager.Instance.GetWidget<DialogWidget>("Dialog Widget");

						dialog.SetEmptyView();

						dialog.SetTimeOrder(QuestManager.Instance.TimeOrderData.TimeOrder, (short)boxNo);
					}
					else
					{
						UIManager.Instance.ChangeToBasicState();

						ShortCutHelper.Npc(timeOrderRef.NpcID);
					}
					
				}, UIStateFocusTargetAndMoveTo.State.WaitForFocus));
		}
		else
		{
			UIManager.Instance.ChangeToBasicState();

			ShortCutHelper.Npc(timeOrderRef.NpcID);
		}
	}
	
	public void OnClickNotEnough(GameObject button)
	{
		if(isRequestLock)
			return;

		short boxNo = short.Parse(button.name);
		
		QuavaRix.TimeOrder timeOrder = QuestManager.Instance.TimeOrderData.TimeOrder;
		
		if(timeOrder == null)
			return;
		
		QuavaRix.TimeOrderBox box = timeOrder.BoxList.Find((TimeOrderBox a) => {return a.BoxNo == boxNo;});
		
		if(box == null)
			return;

		// The crystal payment popup uses this widget's panel depth, or 0 when there is no UIPanel.
		int depth = 0;
		UIPanel panel = this.GetComponent<UIPanel>();
		if(panel != null)
			depth = panel.depth;

	
		WidgetManager.Instance.CrystalPayment(
			"CrystalPayment_LackGoods", 
			new QuavaRix.MaterialItem(){ItemRef = box.ItemRef, Count = box.ItemCount}, 
			0, 0, GOAction.New(gameObject).OnLive(
				new Action( () => { OnClickSupply(button); } )
				),null, depth );
	}
}
