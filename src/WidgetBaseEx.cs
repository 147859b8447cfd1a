/*
 * Turns showing and hiding into expanding and shrinking a child view transform. Show and Hide
 * become Expand and Shrink, and the base class's deferred actions and OnShow/OnHide are sealed
 * off. Requests only set reqState; every Update calls UpdateWidgetState, which subclasses override
 * to move currentState toward reqState and to call OnExpanded or OnShrinked when done.
 * SetupViewTransform must run first, because until currentState leaves Undefined, neither Update
 * nor Expand drives the state.
 */
using UnityEngine;

using QuavaRix;

public class WidgetBaseEx : WidgetBase 
{
	public enum WidgetState
	{
		Undefined,
		Shrinked,
		Expanded,

        ShrinkProgress,
        ExpandProgress
    		
	}

	protected Transform viewTransform = null;
    protected bool updateView = false;
    
   

    /// <summary>
    /// Stays at Undefined, the enum's first value, until SetupViewTransform sets Shrinked.
    /// </summary>
    protected WidgetState currentState;
    protected WidgetState reqState = WidgetState.Undefined;

    protected int shrinkTweenID = 0;

    protected Transform attachTarget = null;

    protected sealed override void DoWidgetAction()
	{
	}

    public void SetDirtyView()
    {
        this.updateView = true;
    }

    public void SetupViewTransform(Transform view)
    {
        currentState = WidgetState.Shrinked;
        
        this.viewTransform = view;
        this.viewTransform.gameObject.SetActive(false);
        
        SetDirtyView();

        OnSetupViewTransform();
    }

    protected virtual void OnSetupViewTransform()
    {
    }

    /// <summary>
    /// True only when no request is pending. Example: Expanded with reqState Shrinked returns
    /// false.
    /// </summary>
    public bool IsExpanded()
    {
        if (this.reqState == WidgetState.Undefined)
        {
            if (this.currentState == WidgetState.Expanded || this.currentState == WidgetState.ExpandProgress)
            {
                return true;
            }
        }

        return false;
    }

    protected sealed override void OnShow()
    {
    }

    protected sealed override bool OnHide()
	{
        return false;
    }

    public override void Show()
    {
        this.Expand();
    }

    public override void Hide()
    {
        this.Shrink();
    }

    public void Expand()
    {
        Expand(null);
    }

    public void Expand(Transform target)
    {
        Expand(target, false);
    }

    void Expand(Transform target, bool stackRestore)
    {
        // Expanding a widget that is already expanded shrinks it first, so the expansion starts
        // over.
        if (this.currentState == WidgetState.Expanded || this.currentState == WidgetState.ExpandProgress)
        {
            this.Shrink();
        }

        if (!stackRestore && this.layerMode == WidgetLayerMode.SingleLayerStackable)
        {
            ManagerBase<WidgetManager>.Instance.PushStackWidget(this);
        }

        // A shrink tween still running is cancelled and the shrink finished at once; autoDestruct
        // is turned off for that call and restored afterwards.
        if (this.shrinkTweenID != 0)
        {
            LeanTween.cancel(gameObject, this.shrinkTweenID, false);
            var save = autoDestruct; autoDestruct = false;
            OnShrinked(null);
            autoDestruct = save;
        }

        this.attachTarget = target;

        this.reqState = WidgetState.Expanded;

        // SetVisible passes stackRestore, which skips both the stack push and the view refresh.
        if (!stackRestore)
        {
            this.updateView = true;
        }

        if (this.currentState != WidgetState.Undefined)
        {
            UpdateWidgetState();
        }
    }

    protected void OnExpanded(object obj)
    {
        // A completion that arrives when no expansion is in progress is ignored.
        if (this.currentState != WidgetState.ExpandProgress)
        {
            return;
        }

        viewTransform.localScale = Vector3.one;

        this.currentState = WidgetState.Expanded;

        if (showHandler != null)
        {
            showHandler(gameObject);
        }

        OnEndExpand();

        UpdateWidgetState();
    }

    public void Shrink()
    {
        // An inactive object gets no Update to run a shrink, so it is marked Shrinked at once and,
        // with autoDestruct, released and destroyed immediately.
        if (this.gameObject != null && !this.gameObject.activeSelf)
        {
            currentState = WidgetState.Shrinked;
            if (autoDestruct)
            {
                if (!string.IsNullOrEmpty(widgetID))
                {
                    ManagerBase<WidgetManager>.Instance.ReleaseWidget(widgetID, gameObject);
                }
                DestroyImmediate(this.gameObject);
            }

            return;
        }

        // If it is already shrinking or shrunk, only the pending request is cleared, which drops a
        // queued expand.
        if (this.currentState == WidgetState.Shrinked || this.currentState == WidgetState.ShrinkProgress)
        {
            this.reqState = WidgetState.Undefined;
            return;
        }

        if (this.layerMode == WidgetLayerMode.SingleLayerStackable)
        {
            if (ManagerBase<WidgetManager>.Instance.PopStackWidget(this) != null)
            {
                return;
            }
        }

        this.reqState = WidgetState.Shrinked;

        // OnEndShrink runs when the shrink is requested, before UpdateWidgetState.
        OnEndShrink();

        UpdateWidgetState();
    }

    protected void OnShrinked(object obj)
    {
        // Ignored unless a shrink is in progress.
        if (this.currentState != WidgetState.ShrinkProgress)
        {
            return;
        }

        this.shrinkTweenID = 0;

        this.currentState = WidgetState.Shrinked;

        viewTransform.gameObject.SetActive(false);

        ManagerBase<WorldEventManager>.Instance.SendEvent(E_WIDGET_EVENT.WIDGET_SHRINK_END, gameObject);

        if (hideHandler != null)
        {
            hideHandler(gameObject);
        }
        
        UpdateWidgetState();
    }
    
    public override void SetVisible()
    {
        Expand(null, true);
    }

    public override void SetInvisible()
    {
        // Hides the widget without a shrink, events or handlers.
        this.currentState = WidgetState.Shrinked;
        this.gameObject.SetActive(false);
    }

    protected void ForceUpdateView()
    {
        this.OnUpdateView();
        this.updateView = false;
    }

    /// <summary>
    /// The default only logs; subclasses supply the state transitions.
    /// </summary>
    protected virtual void UpdateWidgetState()
    {
        Debug.Log("Override!");
    }
    
    protected sealed override void Update()
    {
        if(this.currentState != WidgetState.Undefined)
        {        
            UpdateWidgetState();
        }
    }

    protected virtual void OnBeginExpand()
    {
    }
    
    protected virtual void OnEndExpand()
    {
    }

    protected virtual void OnBeginShrink()
    {
    }
    
    protected virtual void OnEndShrink()
    {
    }

    protected virtual void OnUpdateView()
    {
        Debug.LogWarning("Override!");
    }

    protected virtual void OnUpdateState()
    {
    }
}
