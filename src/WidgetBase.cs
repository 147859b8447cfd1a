/*
 * Holds the show/hide state for widgets. Show and Hide record a pending widgetAction that Update
 * carries out through DoWidgetAction, except when the GameObject is inactive, since Update does
 * not run then. A busy widget defers hiding as PendingHide until SetIdle, and an OnHide override
 * that returns false does the same. ForceHide completes the hide: event, stack pop, deactivation
 * and optional destruction.
 */
using UnityEngine;
using System;

using QuavaRix;

public class WidgetBase : MonoBehaviour
{
    public string widgetID;
    public bool triggerEvent = false;
    public bool autoDestruct = false;
    public WidgetLayerMode layerMode = WidgetLayerMode.None;

    protected WidgetAction widgetAction = WidgetAction.None;
        
	public bool isBusy = false;

    public Core.Action<GameObject> showHandler;
    public Core.Action<GameObject> hideHandler;

    // Use this for initialization
    protected virtual void Awake()
	{
	}

    protected virtual void Start()
    {
    }
	
    protected virtual void OnDestroy()
    {
    }
    
    protected virtual void OnShow()
    {
        if (showHandler != null)
        {
            showHandler(gameObject);
        }
    }

    protected virtual bool OnHide()
	{
        if (hideHandler != null)
        {
            hideHandler(gameObject);
        }

        return true;
	}

	public virtual void Show()
	{
		// A hide still waiting on busy work is completed first, leaving the object active, before
		// the show is queued.
		if(this.widgetAction == WidgetAction.PendingHide)
		{
			SetIdle(true);
		}

		this.widgetAction = WidgetAction.Show;
		
        // An inactive object gets no Update calls, so the show has to run now; an active one shows
        // on its next Update.
        if(!gameObject.activeSelf)
		    this.DoWidgetAction();
	}

	public virtual void Hide()
	{
		if (this.isBusy)
		{
			this.widgetAction = WidgetAction.PendingHide;
		}
		else if (this.gameObject.activeSelf)
		{
			this.widgetAction = WidgetAction.Hide;
		}
		else
		{
			this.ForceHide();
		}
	}

	public virtual void SetVisible()
    {
        gameObject.SetActive(true);
	}

	public virtual void SetInvisible()
	{
		gameObject.SetActive(false);
	}

	protected virtual void Update()
	{
        if (this.widgetAction != WidgetAction.None)
        {
            this.DoWidgetAction();
        }
    }

    protected void ForceHide()
    {        
        ForceHide(false);
    }

    protected void ForceHide(bool active)
    {
        this.widgetAction = WidgetAction.None;

        // The hide event fires only for an object that is still active, so hiding an already
        // hidden widget sends none.
        if (triggerEvent && this.gameObject.activeSelf)
        {
            ManagerBase<WorldEventManager>.Instance.SendEvent(E_WIDGET_EVENT.WIDGET_HIDE, gameObject, this.widgetID);
        }

        if (this.layerMode == WidgetLayerMode.SingleLayerStackable)
        {
            // When the widget manager's stack pop returns a widget, the object is left as it is
            // and nothing below runs.
            if (ManagerBase<WidgetManager>.Instance.PopStackWidget(this) != null)
            {
                return;
            }
        }

        this.gameObject.SetActive(active);

        if (this.autoDestruct)
        {
            if (!string.IsNullOrEmpty(widgetID))
            {
                // The widget manager's entry for this ID is released before the object is
                // destroyed.
                ManagerBase<WidgetManager>.Instance.ReleaseWidget(widgetID, gameObject);
            }
            Destroy(this.gameObject);
        }
    }
    

    protected virtual void DoWidgetAction()
	{
		if (this.widgetAction == WidgetAction.Show)
		{
 		    if (this.layerMode == WidgetLayerMode.SingleLayerStackable)
            {
                // Pushed onto the stack before activation; ForceHide pops it again.
                ManagerBase<WidgetManager>.Instance.PushStackWidget(this);
            }
 
            this.gameObject.SetActive(true);
            this.OnShow(); 
            
            if (this.triggerEvent)
            {
                ManagerBase<WorldEventManager>.Instance.SendEvent(E_WIDGET_EVENT.WIDGET_SHOW, gameObject, widgetID);
            }

            this.widgetAction = WidgetAction.None;
		}
		else if (this.widgetAction == WidgetAction.Hide)
		{
            // A false result from OnHide marks the widget busy and keeps the hide pending until
            // SetIdle.
            if (!this.OnHide())
            {
                this.SetBusy();
                this.widgetAction = WidgetAction.PendingHide;
                return;
            }

            this.ForceHide();
        }
	}

	public void SetBusy()
	{
		this.isBusy = true;
	}

	/// <summary>
	/// Clears the busy flag and completes any pending hide, with active deciding whether the object
	/// stays on.
	/// </summary>
	public void SetIdle(bool active)
	{
		this.isBusy = false;
		
		if(this.widgetAction == WidgetAction.PendingHide)
		{
            widgetAction = WidgetAction.None;
            this.ForceHide(active);
        }
	}
}
