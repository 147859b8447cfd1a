/*
 * Runs the random box screen. A scrolling list holds the player's random box tickets, and a
 * "working view" shows the box being opened. RandomBoxSlot draws one ticket, shows a tooltip on
 * press and starts a drag-drop when dragged upward. RandomBoxWidget rebuilds the list and switches
 * the working view between choosing a box, counting down, and collecting. It also sends the open,
 * skip and collect requests. Dropping a slot calls SetNewRandomBox, which sets the candidate
 * ticket that OnClickOpen sends. The shared requestLock flag blocks any new request until a layout
 * reset clears it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuavaRix;
using Blueprint = QuavaRix.Blueprint;

/// <summary>
/// One ticket entry in the box list. It keeps the ticket and scroll view it was given so that press
/// and drag can use them later.
/// </summary>
public class RandomBoxSlot : MonoBehaviour
{	
	/// <summary>
	/// Must run before PressSlot or OnDrag, because those read the scrollView and ticketRef stored
	/// here.
	/// </summary>
	public void UpdateSlot(Blueprint.Ticket ticketRef, UIScrollView scrollView)
	{
		this.scrollView = scrollView;
		this.ticketRef = ticketRef;
		transform.GetComponent<UIDragScrollView>().scrollView = scrollView;
		
		// Icon
		Blueprint.RandomBox randomBox = null;
		// Linear search for the RandomBox record whose TicketID matches this ticket. If none
		// matches, the method returns and the icon and quantity are left unset.
		foreach (var pair in BlueprintStorage.Instance.Tables.RandomBox.Records)
		{
			if (pair.Value.TicketID == ticketRef.ID)
			{
				randomBox = pair.Value;
				break;
			}
		}
		if (randomBox == null)
		{
			return;
		}			
		
		// Qtys
		int qtys = ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.FindItemByRefID(ticketRef.ID);
		
		transform.Find("Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureByTicketRef(ticketRef);
		transform.Find("Qtys").GetComponent<UILabel>().text = qtys.ToString();
	}
	
	public void SwitchToDragView()
	{
		transform.Find("BG").gameObject.SetActive(false);
		transform.Find("Qtys").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Pressing shows the storage tooltip and keeps drag-drop off, so an ordinary press never
	/// drags. Nothing happens in cinematic mode.
	/// </summary>
	public void PressSlot()
	{
		if (ManagerBase<UIManager>.Instance.IsCinematicMode())
		{
			return;
		}
		
		transform.GetComponent<DragDropRandomBoxSlot>().enabled = false;
		// Saves the scroll position when pressed (negated clip X, local Y). The drag-finished
		// callback later springs the list back to this point.
		startOffset = new Vector3(-scrollView.panel.finalClipRegion.x, scrollView.transform.localPosition.y, 0.0f);
		
		TooltipStorageItem tooltip = ManagerBase<WidgetManager>.Instance.ShowWidget("Tooltip Storage Item") as TooltipStorageItem;
		tooltip.UpdateViewHideCount(ticketRef.ID, this.transform, StorageType.Ticket);
	}
	
	public void ReleaseSlot()
	{
		if (ManagerBase<UIManager>.Instance.IsCinematicMode())
		{
			return;
		}
		
		ManagerBase<WidgetManager>.Instance.HideWidget("Tooltip Storage Item");
		
		transform.GetComponent<DragDropRandomBoxSlot>().enabled = false;
	}
	
	/// <summary>
	/// Turns a drag into a drag-drop only when no box is running and no other slot is being
	/// dragged. The touch must also have moved more than 50 pixels up in total. A mostly sideways
	/// drag therefore keeps scrolling the list.
	/// </summary>
	public void OnDrag()
	{
		RandomBox currentBox = ManagerBase<DataManager>.Instance.GetMyAvatar().RandomBox;
		if (currentBox != null && currentBox.State != RandomBoxState.Closed)
		{
			return;
		}
		
		if (!GetComponent<DragDropRandomBoxSlot>().enabled)
		{
			if (GetComponentInParent<RandomBoxWidget>().isSlotDragging)
			{
				return;
			}
			
			if (UICamera.currentTouch.totalDelta.y > 50.0f)
			{
				// Springs the list back to startOffset at strength 8 when scrolling ends. Setting
				// onDragFinished to null afterwards removes every handler, so this one runs only
				// once.
				scrollView.onDragFinished += ()=>
				{
					SpringPanel.Begin(scrollView.panel.cachedGameObject, startOffset, 8.0f);
					scrollView.onDragFinished = null;
				};
				
				GetComponent<DragDropRandomBoxSlot>().enabled = true;
				GetComponent<DragDropRandomBoxSlot>().StartDragging();
			}
		}
	}
	
	//--- private field
	public Blueprint.Ticket	ticketRef;
	private UIScrollView	scrollView;
	private Vector3			startOffset;
}

/// <summary>
/// Widget for the whole random box screen: the ticket list, the working view and the open, skip and
/// collect buttons.
/// </summary>
public class RandomBoxWidget : PopupBaseType1
{
    public GameObject	boxSlot;
    public UIGrid		uiGrid;
    public GameObject	workingView;
    
    /// <summary>
    /// True while a slot is being dragged, from OnDragStartSlot until release or drop.
    /// RandomBoxSlot.OnDrag reads it so that only one slot is dragged at a time.
    /// </summary>
    public bool	isSlotDragging;
    
    //-- Widget interface
    protected override void Start()
    {
        base.Start();
        SetupViewTransform(transform.Find("Child"));

        // Both effect objects are children of the working view item and start hidden. Start runs
        // before any reset reads these fields.
        timeOutEffect = workingView.transform.Find("Item/Effect_T").gameObject;
        clickReward = workingView.transform.Find("Item/Effect_R").gameObject;
        
        timeOutEffect.SetActive(false);
        clickReward.SetActive(false);
    }
    
    protected override void OnUpdateView()
    {
        ResetLayout();
    }
	
	protected override void OnBeginShrink()
	{
		// Cancels the press-scale tween from SendRewardPacket if it is still running when the
		// popup shrinks.
		if (scaleTweenId != 0)
		{
			LeanTween.cancel(scaleTweenId);
			scaleTweenId = 0;
		}
	}
    
    /// <summary>
    /// 랜덤박스 UI의 레이아웃을 업데이트 합니다
    /// </summary>
    public void ResetLayout()
    {
        // Timestamp update
        ManagerBase<DataManager>.Instance.GetLocal().SetData(PlayerLocalData.Key.Timestamp_RandomMenuOpen, ManagerBase<NetworkManager>.Instance.Now);
        
        // reset
        timeOutEffect.SetActive(false);
        // Clears requestLock so the buttons work again once a reply has reset the layout.
        clickReward.SetActive(false);
        requestLock = false;
        
        // Boxes 레이아웃 초기화
        List<Transform> children = new List<Transform>();
        // Children are gathered into a list first, so the loop that follows changes no parent
        // while the transform is still being enumerated.
        foreach (Transform child in uiGrid.transform)
        {
            children.Add(child);
        }

        for (int i = 0; i < children.Count; i++)
        {
            // Detaching comes before Destroy because Unity only removes the object at the end of
            // the frame. Without it, the Reposition below would still lay out the old slots.
            children[i].parent = null;
            Destroy(children[i].gameObject);
            children[i] = null;
        }
        
        currentBox = ManagerBase<DataManager>.Instance.GetMyAvatar().RandomBox;
        // With no box and no ticket data, the timer shows zero and the list stays empty.
        if (currentBox == null &&
            (ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket == null || ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.Items == null))
        {
            workingView.transform.Find("Timer/Label").GetComponent<UILabel>().text = StringUtil.GetShortTimeSpanString(new TimeSpan(0), false);
            return;
        }
        
        List<Blueprint.Ticket> ticketRefs = new List<Blueprint.Ticket>();
        
        foreach (var pair in ManagerBase<DataManager>.Instance.GetMyAvatar().Ticket.Items)
        {
            // Only RandomBox-type tickets are listed; other tickets the avatar owns are skipped.
            if (pair.Value.TicketRef.Type != Blueprint.TicketType.RandomBox)
                continue;
            
            ticketRefs.Add(pair.Value.TicketRef);
        }

        transform.Find("Child/Boxes/Empty").gameObject.SetActive(ticketRefs.Count == 0);
        
        UIScrollView uiScrollView = uiGrid.transform.parent.GetComponent<UIScrollView>();
        for (int i = 0; i < ticketRefs.Count; i++)
        {
            GameObject child = NGUITools.AddChild(uiGrid.gameObject, boxSlot);
            // Slots are named by their index.
            child.name = i.ToString();
            child.GetComponent<RandomBoxSlot>().UpdateSlot(ticketRefs[i], uiScrollView);
        }
        uiGrid.Reposition();
        
        // Working View
        UpdateWorkinView();
    }
    
    /// <summary>
    /// Working View를 업데이트 합니다
    /// </summary>
    private void UpdateWorkinView()
    {
        // init
        requestLock = false;
        // Stops any earlier countdown, so repeated calls never run two timers.
        StopAllCoroutines();

        UITexture icon		= workingView.transform.Find("Item/Icon").GetComponent<UITexture>();
        UILabel	label		= workingView.transform.Find("Item/Label").GetComponent<UILabel>();

        // 상자가 없을 때 추가 시간 표시
        if (currentBox == null || currentBox.State == RandomBoxState.Closed)
        {
            icon.mainTexture				= newRandomBox != null ? ResourceHelper.GetTicketIconTextureByTicketRef(newRandomBox) : null;
            icon.transform.GetComponent<TweenScale>().enabled		= false;
            label.text						= newRandomBox != null ? string.Empty : BlueprintStorage.Instance.GetUIString("Tooltip_Drag");
            
            if (newRandomBox != null)
            {
                int coolTime = BlueprintStorage.Instance.Tables.RandomBox[newRandomBox.ID].CoolTime;
                workingView.transform.Find("Timer/Label").GetComponent<UILabel>().text	= StringUtil.GetShortTimeSpanString(new TimeSpan(0, coolTime, 0), false);
            }
            else
            {
                workingView.transform.Find("Timer/Label").GetComponent<UILabel>().text	= StringUtil.GetShortTimeSpanString(new TimeSpan(), false);
            }
            workingView.transform.Find("Name/Label").GetComponent<UILabel>().text		= newRandomBox != null ? newRandomBox.L10N().ExtName : "-";
            workingView.transform.Find("Open").gameObject.SetActive(true);
            workingView.transform.Find("Open").GetComponent<TButtonEnabler>().enableButton		= newRandomBox != null;
            workingView.transform.Find("Skip").gameObject.SetActive(false);
            workingView.transform.Find("Reward").gameObject.SetActive(false);
            return;
        }
        
        Blueprint.Ticket ticketRef	= BlueprintStorage.Instance.Tables.Ticket[currentBox.RandomBoxRef];
        icon.mainTexture				= ResourceHelper.GetTicketIconTextureByTicketRef(ticketRef);
        label.text						= string.Empty;
        
        // Expiry uses the network clock. Skip shows only while the box is Opening and not expired;
        // Reward shows once it has expired.
        bool expiredFlag = (ManagerBase<NetworkManager>.Instance.Now >= currentBox.ExpireAt);
        
        workingView.transform.Find("Open").gameObject.SetActive(false);
        workingView.transform.Find("Skip").gameObject.SetActive(currentBox.State == RandomBoxState.Opening && !expiredFlag);
        workingView.transform.Find("Reward").gameObject.SetActive(expiredFlag);
        
        workingView.transform.Find("Name/Label").GetComponent<UILabel>().text		= ticketRef.L10N().ExtName;
        workingView.transform.Find("Timer/Label").GetComponent<UILabel>().text		= StringUtil.GetShortTimeSpanString(new TimeSpan(), false);
        
        // 무한 흔들림 or 커지고 이펙트
        icon.transform.GetComponent<TweenScale>().enabled = !expiredFlag;
        timeOutEffect.SetActive(expiredFlag);
        
        // 시간이 남아 있다면 Coroutine으로 갱신
        if (!expiredFlag)
        {
            StartCoroutine(UpdateRemainingTime());
        }
    }
    
    // Button Events
    
    /// <summary>
    /// x버튼
    /// </summary>
    public void OnClickClose()
    {
        // Closing is blocked while a request is in flight.
        if (requestLock)
            return;
        
        MainHUDWidget.SetDirtyNewIcon();
        ManagerBase<UIManager>.Instance.ChangeToBasicState();
    }
	
	private void OnNavigateBack()
	{
		OnClickClose();
	}
    
    /// <summary>
    /// Open 버튼
    /// </summary>
    public void OnClickOpen()
    {
        if (newRandomBox == null)
            return;
        
        if (requestLock)
            return;
        
        // Locks further requests until the reply's ResetLayout clears it. The candidate is cleared
        // right after sending, so the same ticket is never sent twice.
        requestLock = true;
        
        NetworkHelper.SendRandomBoxOpen(newRandomBox.ID, GOAction.New(gameObject).OnLive(()=>
        {
            ResetLayout();
        }));
        
        newRandomBox = null;
    }
    
    /// <summary>
    /// Skip Time 버튼
    /// </summary>
    public void OnClickSkipTime()
    {
        if (requestLock)
            return;
        
        requestLock = true;
        
        // The crystal cost sent is worked out from the box's ExpireAt at the moment of the click.
        NetworkHelper.SendRandomBoxCoolTimeSkip(DataHelper.CalcCrystalOnSkipRandomBoxWaiting(currentBox.ExpireAt), GOAction.New(gameObject).OnLive(()=>
        {
            ResetLayout();
        }));
    }
    
    /// <summary>
    /// Reward 버튼
    /// </summary>
    public void OnClickReward()
    {
        if (requestLock)
            return;
        
		// The coroutine runs right away up to its first wait, and the lock is set in the same
		// call, so a second click cannot start it again.
		StartCoroutine(SendRewardPacket());
		requestLock = true;
    }
    
    private IEnumerator SendRewardPacket()
    {
        timeOutEffect.SetActive(false);
        
        GameObject icon	= workingView.transform.Find("Item/Icon").gameObject;
        // The icon shrinks to 0.8 over 0.25 s, then grows back to 1 over 0.2 s, and the reward
        // effect is shown. Only the first tween's id is stored. The inner callback resets it to 0
        // so that OnBeginShrink knows nothing is running.
        scaleTweenId = LeanTween.scale(icon, new Vector3(0.8f, 0.8f, 0.8f), 0.25f).setEase(LeanTweenType.linear).setOnComplete(()=>
        {
            LeanTween.scale(icon, Vector3.one, 0.2f).setEase(LeanTweenType.linear).setOnComplete(()=>
            {
                scaleTweenId = 0;
                clickReward.SetActive(true);
            });
        }).id;
        
        // The wait of 0.55 s is longer than the 0.45 s of tweens, so the animation finishes before
        // the collect request goes out.
        yield return new WaitForSeconds(0.55f);
        
        newRandomBox = null;
        NetworkHelper.SendRandomBoxRewardCollect(null);
    }
    
    /// <summary>
    /// Refreshes the timer and skip cost every 0.2 s. Once the remaining time reaches zero, it
    /// calls UpdateWorkinView; there expiredFlag is true, so Reward is shown.
    /// </summary>
    private IEnumerator UpdateRemainingTime()
    {
        UILabel timeLabel		= workingView.transform.Find("Timer/Label").GetComponent<UILabel>();
        UILabel crystalLabel	= workingView.transform.Find("Skip/Qty").GetComponent<UILabel>();
        
        while (true)
        {
            TimeSpan timespan = currentBox.ExpireAt - ManagerBase<NetworkManager>.Instance.Now;
            
            timeLabel.text		= StringUtil.GetShortTimeSpanString(timespan, false);
            crystalLabel.text	= DataHelper.CalcCrystalOnSkipRandomBoxWaiting(currentBox.ExpireAt).ToString();
            
            if (timespan <= TimeSpan.Zero)
            {
                UpdateWorkinView();
                yield break;
            }
            
            yield return new WaitForSeconds(0.2f);
        }
    }
    
    public void OnDragStartSlot()
    {
        isSlotDragging = true;
    }
    
    /// <summary>
    /// Only previews the dragged ticket's icon; newRandomBox is not set until SetNewRandomBox.
    /// </summary>
    public void ShowPossibleSlot(GameObject slot)
    {
        Blueprint.Ticket ticketRef = slot.GetComponent<RandomBoxSlot>().ticketRef;
        
        workingView.transform.Find("Item/Icon").GetComponent<UITexture>().mainTexture = ResourceHelper.GetTicketIconTextureByTicketRef(ticketRef);
    }
    
    public void HidePossibleSlot()
    {
        // Clears the candidate too, so a drag that leaves the drop area also cancels an earlier
        // choice.
        newRandomBox = null;
        
        workingView.transform.Find("Item/Icon").GetComponent<UITexture>().mainTexture = null;
    }
    
    public void OnDragReleaseSlot()
    {
        isSlotDragging = false;
    }
    
    /// <summary>
    /// Drop handler: it makes the slot's ticket the candidate and redraws the working view, which
    /// enables Open.
    /// </summary>
    public void SetNewRandomBox(GameObject slot)
    {
        isSlotDragging = false;
        newRandomBox = slot.GetComponent<RandomBoxSlot>().ticketRef;
        
        UpdateWorkinView();
    }
    
    
    //-- private field
    private RandomBox		currentBox;
    private bool			requestLock;
    
    private Blueprint.Ticket	newRandomBox;
    
    private GameObject	timeOutEffect;
    private GameObject	clickReward;
	
	private int			scaleTweenId;
}
