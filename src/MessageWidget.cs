/*
 * Shows a reusable message popup and reports the player's choice once through a callback. The
 * caller passes in an update callback and a result callback through SetCallback. On each view
 * update, OnUpdateView hides the title and then runs the update callback, which sets the title,
 * buttons and message through the OnUpdateView setters. The Yes and No buttons report their result
 * and then close the popup. If the popup finishes shrinking before any result was reported, it
 * reports Cancel. In UI-state mode the popup closes by returning the UI manager to its basic state
 * instead of calling Hide, and an optional backscreen is shown while the popup expands and hidden
 * when it shrinks.
 */
using UnityEngine;
using Core;

public class MessageWidget : PopupBaseType1
{
    /// <summary>
    /// Okay shows the one-button group B1. YesNo shows the two-button group B2.
    /// </summary>
    public enum ButtonType : int
    {
        Okay = 0,
        YesNo,
    }

    /// <summary>
    /// None is the value before anything is reported. Cancel is reported only from OnEndShrink.
    /// </summary>
    public enum Result : int
    {
        None = 0,
        Yes,
        No,
        Cancel,
    }
    // 패널위로 위젯이 하나더 있는 상태
    private bool showBackscreen = false;

    // UIState를 바꿔주는 상태
    private bool uiStateMode = false;

    /// <summary>
    /// Runs on every OnUpdateView, after the title has been hidden. This is where callers configure
    /// the popup's content.
    /// </summary>
    private Action<MessageWidget> updateViewCallack = null;
    private Action<Result> resultCallback = null;

    /// <summary>
    /// Ensures resultCallback runs at most once per popup, whichever of Yes, No or shrink happens
    /// first.
    /// </summary>
    private bool callbackFired = false;
    private Result result = Result.None;
    protected override void Start()
    {
        base.Start();

        SetupViewTransform(transform.Find("DRT"));
    }

    public void SetUIStateMode()
    {
        uiStateMode = true;
    }

    public void ShowBackscreen()
    {
        showBackscreen = true;
    }

    public void SetCallback(Action<MessageWidget> updateViewCallack, Action<Result> resultCallback)
    {
        this.updateViewCallack = updateViewCallack;
        this.resultCallback = resultCallback;
    }

    protected override void OnUpdateView()
    {
        // Hidden on every update, so a title shows only if the update callback calls
        // SetTitleOnUpdateView.
        viewTransform.Find("Title").gameObject.SetActive(false);

        if(updateViewCallack != null )
        {
            // Passes this widget to the callback, so the caller can use the OnUpdateView setters
            // below.
            updateViewCallack(this);
        }
    }

    public void SetTitleOnUpdateView(string title)
    {
        viewTransform.Find("Title").gameObject.SetActive(true);

        var textComp = viewTransform.Find("Title/WidgetTitle").GetComponent<WidgetTitle>();
        textComp.SetString(title);
    }

    public void SetButtonTypeOnUpdateView(ButtonType buttonType)
    {
        // Any value other than the two listed leaves both button groups as they were.
        switch (buttonType)
        {
            case ButtonType.Okay:
                
                viewTransform.Find("B1").gameObject.SetActive(true);
                viewTransform.Find("B2").gameObject.SetActive(false);
                break;
            case ButtonType.YesNo:

                viewTransform.Find("B1").gameObject.SetActive(false);
                viewTransform.Find("B2").gameObject.SetActive(true);
                break;
        }
    }

    public void SetMessageViewOnUpdateView(string message, NGUIText.Alignment alignment = NGUIText.Alignment.Center)
    {
        // Activates V1 on every call, so the message area shows once a message is set.
        viewTransform.Find("V1").gameObject.SetActive(true);

        var textComp = viewTransform.Find("V1/Text").GetComponent<UILabel>();
        textComp.alignment = alignment;
        textComp.text = message;
    }

    protected override void OnBeginExpand()
    {
        if (showBackscreen)
        {
            // Only runs when ShowBackscreen was called before the popup expands, and this widget's
            // panel is passed to the manager.
            ManagerBase<WidgetManager>.Instance.ShowBackscreen(GetComponent<UIPanel>(), null, true, false);
        }
    }

    protected override void OnBeginShrink()
    {
        if (showBackscreen)
        {
            // Tied to the same flag as OnBeginExpand, so a backscreen shown on expand is removed
            // on shrink.
            ManagerBase<WidgetManager>.Instance.HideBackscreen();
        }
    }

    protected override void OnEndShrink()
    {
        // If the popup finishes shrinking before a button reported a result, the caller gets
        // Cancel. After Yes or No, the flag is already set and nothing is reported again.
        if(!callbackFired)
        {
            result = Result.Cancel;
            callbackFired = true;
            if (resultCallback != null)
            {
                resultCallback(result);
            }
        }
    }

    public void OnClickYes()
    {
        if (!IsExpanded())
        {
            return;
        }

        // The result is reported before the popup closes, so the callback runs while the popup is
        // still expanded.
        if (!callbackFired)
        {
            result = Result.Yes;
            callbackFired = true;
            if (resultCallback != null)
            {
                resultCallback(result);
            }
        }

        // In UI-state mode the popup closes through ChangeToBasicState instead of Hide.
        if (uiStateMode)
        {
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
        }
        else
        {
            Hide();
        }
    }

    public void OnClickNo()
    {
        if (!IsExpanded())
        {
            return;
        }

        if (!callbackFired)
        {
            result = Result.No;
            callbackFired = true;
            if (resultCallback != null)
            {
                resultCallback(result);
            }
        }

        if (uiStateMode)
        {
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
        }
        else
        {
            Hide();
        }
    }

    void OnNavigateBack()
    {
        // Unlike the buttons, this path does not check IsExpanded and reports no result itself, so
        // any Cancel comes from OnEndShrink.
        if (uiStateMode)
        {
            ManagerBase<UIManager>.Instance.ChangeToBasicState();
        }
        else
        {
            Hide();
        }
    }
}
