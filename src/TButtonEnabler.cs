/*
 * Enables or disables the buttons, text buttons and 2D colliders on a target object. It also greys
 * extra effect widgets to match, based on the enableButton flag combined with optional blackboard
 * conditions. The conditions come from the EnablerParam list on a sibling TButtonEnablerParam and
 * are read once in Start. Update reapplies the state when enableButton changes, and while enabled
 * it re-checks the conditions at most every 500 ms. UpdateButtons records the widgets already
 * driven by buttons in preprocessed, and both style passes skip those widgets. InitStyle must run
 * before UpdateStyle. It obtains each TButtonEnablerStyle through GOHelper and sets its target,
 * while UpdateStyle only looks the components up with GetComponent.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// 버튼을 조건에 따라 갱신하는 컴포넌트.

[Serializable]
public class EnablerParam
{
    public int questID;

    public int startPhase;

    public int endPhase;

    /// <summary>
    /// This is a blackboard boolean expression. An empty string makes the entry always pass.
    /// </summary>
    public string cond;

    /// <summary>
    /// This is the enabled state applied when this entry is the first in the list whose condition
    /// passes.
    /// </summary>
    public bool enableOnPassed;
}

public class TButtonEnablerParam : MonoBehaviour
{
    public List<EnablerParam> Parameters;
}

public class TButtonEnabler : MonoBehaviour
{
    /// <summary>
    /// These static scratch lists are shared by every instance and refilled by each
    /// GetComponentsInChildren call, so their contents are valid only inside one UpdateButtons
    /// call.
    /// </summary>
    static List<UIButton> sharedButtons = new List<UIButton>();
    static List<TButtonText> sharedTexts = new List<TButtonText>();
    static List<Collider2D> sharedColliders = new List<Collider2D>();
    /// <summary>
    /// Holds widgets animated by a button's tweenTarget or a TButtonText label. The set is cleared
    /// and rebuilt by each UpdateButtons.
    /// </summary>
    HashSet<UIWidget> preprocessed = new HashSet<UIWidget>();

    public GameObject target;
    public List<GameObject> effectTargets;

    public bool applyToChildren = false;
    public bool enableButton = false;

    /// <summary>
    /// Holds the last applied enableButton value. It starts false, so an enableButton of true
    /// forces a full update on the first Update.
    /// </summary>
    bool isEnabled = false;

    List<EnablerParam> parameters;

    /// <summary>
    /// The default value lies far in the past, so the first periodic check runs as soon as that
    /// branch is reached.
    /// </summary>
    DateTime lastUpdateTime;

    void Start()
    {
        if(target == null)
            target = gameObject;
        TButtonEnablerParam info = GetComponent<TButtonEnablerParam>();
        if (info != null)
            parameters = info.Parameters;

        // Start applies enableButton without the conditions; they first take effect in Update.
        UpdateButtons(enableButton);
        InitStyle(enableButton);
    }

    void UpdateButtons(bool enableFlag)
    {
        if (target == null)
            return;

        preprocessed.Clear();
        
        UIButton button = target.GetComponent<UIButton>();
        if (button != null)
        {
            button.isEnabled = enableFlag;
            if (button.tweenTarget != null)
            {
                preprocessed.Add(button.tweenTarget.GetComponent<UIWidget>());
            }
        }

        if (applyToChildren)
        {
            // This overload skips inactive objects and includes the target itself, so the target's
            // own button is set again here.
            target.GetComponentsInChildren(sharedButtons);
            for (int i = 0; i < sharedButtons.Count; i++)
            {
                var btn = sharedButtons[i];
                btn.isEnabled = enableFlag;
                if (btn.tweenTarget != null)
                {
                    preprocessed.Add(btn.tweenTarget.GetComponent<UIWidget>());
                }
            }
        }

        var textButton = target.GetComponent<TButtonText>();
        if (textButton != null)
        {
            textButton.isEnabled = enableFlag;
            if (textButton.target != null)
            {
                preprocessed.Add(textButton.target);
            }
        }

        if (applyToChildren)
        {
            target.GetComponentsInChildren(sharedTexts);
            for (int i = 0; i < sharedTexts.Count; i++)
            {
                var btn = sharedTexts[i];
                btn.isEnabled = enableFlag;
                if (btn.target != null)
                {
                    preprocessed.Add(btn.target);
                }
            }
        }

        var collider = target.GetComponent<Collider2D>();
        // Colliders that carry UIDragScrollView keep their state, so dragging over a disabled
        // button can still scroll.
        if (collider != null && collider.GetComponent<UIDragScrollView>() == null)
        {
            collider.enabled = enableFlag;
        }

        // Unlike buttons and texts, colliders in children are updated even when applyToChildren is
        // false.
        target.GetComponentsInChildren(sharedColliders);
        for (int i = 0; i < sharedColliders.Count; i++)
        {
            var col = sharedColliders[i];
            if (col.GetComponent<UIDragScrollView>() == null)
            {
                col.enabled = enableFlag;
            }
        }
    }

    void InitStyle(bool enableFlag)
    {
        if (effectTargets.Count == 0)
            return;

        foreach (var go in effectTargets)
        {
            // 개별 스타일 조정
            var widget = go.GetComponent<UIWidget>();
            // A target with its own unhandled widget is styled alone. Its children are visited
            // only when it has no widget or its widget is already in preprocessed.
            if (widget != null && !preprocessed.Contains(widget))
            {
                var style = GOHelper.GetComponent<TButtonEnablerStyle>(widget.gameObject);
                style.target = widget;
                if (enableFlag)
                    style.SetEnabled();
                else
                    style.SetDisabled();
                continue;   // self가 있으면 자식은 pass
            }

            // 자식들 스타일 조정
            if (applyToChildren)
            {
                var widgets = go.GetComponentsInChildren<UIWidget>();
                foreach (var w in widgets)
                {
                    if (w != null && !preprocessed.Contains(w))
                    {
                        var style = GOHelper.GetComponent<TButtonEnablerStyle>(w.gameObject);
                        style.target = w;
                        if (enableFlag)
                            style.SetEnabled();
                        else
                            style.SetDisabled();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same selection as InitStyle, but takes the style components that InitStyle already
    /// prepared instead of obtaining them through GOHelper.
    /// </summary>
    void UpdateStyle(bool enableFlag)
    {
        if (effectTargets.Count == 0)
            return;
        
        foreach (var go in effectTargets)
        {
            // 개별 스타일 조정
            var widget = go.GetComponent<UIWidget>();
            if (widget != null && !preprocessed.Contains(widget))
            {
                if (enableFlag)
                    widget.GetComponent<TButtonEnablerStyle>().SetEnabled();
                else
                    widget.GetComponent<TButtonEnablerStyle>().SetDisabled();
                continue;   // self가 있으면 자식은 pass
            }

            // 자식들 스타일 조정
            if (applyToChildren)
            {
                var widgets = go.GetComponentsInChildren<UIWidget>();
                foreach (var w in widgets)
                {
                    if (w != null && !preprocessed.Contains(w))
                    {
                        if (enableFlag)
                            w.GetComponent<TButtonEnablerStyle>().SetEnabled();
                        else
                            w.GetComponent<TButtonEnablerStyle>().SetDisabled();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true with canEnabled taken from the first entry whose condition passes, in list
    /// order. It returns false with canEnabled false when the list is null, empty or no entry
    /// passes. Example: entries [cond false, enableOnPassed true] and [cond empty, enableOnPassed
    /// false] give true with canEnabled false.
    /// </summary>
    bool TryCanEnabled( out bool canEnabled)
    {
        canEnabled = false;
        if (parameters == null || parameters.Count == 0)
            return false;

        var bb = ManagerBase<DataManager>.Instance.Blackboard;
        foreach(var p in parameters)
        {
            bool pass = true;
            if (!string.IsNullOrEmpty(p.cond))
            {
                pass = bb.GetBoolFromExpr(p.cond).Value;
            }

            if (pass)
            {
                canEnabled = p.enableOnPassed;
                return true;
            }
        }
        return false;
    }
        
    void Update()
    {
        if (target == null)
            return;

        // A change of enableButton applies at once. Because the flag is ANDed with the condition
        // result, enableButton false always disables, whatever the conditions say.
        if (isEnabled != enableButton)
        {
            isEnabled = enableButton;

            bool canEnabled;
            if (TryCanEnabled(out canEnabled))
            {
                UpdateButtons(isEnabled && canEnabled);
                UpdateStyle(isEnabled && canEnabled);
            }
            else
            {
                UpdateButtons(isEnabled);
                UpdateStyle(isEnabled);
            }
        }
        else if (isEnabled && lastUpdateTime + TimeSpan.FromMilliseconds(500) < DateTime.Now)
        {
            // Conditions are polled by wall-clock time, so blackboard changes show up after a
            // delay of up to 500 ms. Here canEnabled decides alone, because isEnabled is already
            // true.
            lastUpdateTime = DateTime.Now;
            bool canEnabled;
            if (TryCanEnabled(out canEnabled))
            {
                UpdateButtons(canEnabled);
                UpdateStyle(canEnabled);
            }
            else
            {
                // With no passing entry, the state falls back to plain enabled.
                UpdateButtons(isEnabled);
                UpdateStyle(isEnabled);
            }
        }
    }
}
