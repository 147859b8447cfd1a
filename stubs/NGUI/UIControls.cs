// Stand-in for NGUI's controls UIButton, UIEventTrigger, UIInput, UIToggle, UIProgressBar and
// UISlider: they answer the "OnClick", "OnPress" and "OnSelect" messages that UICamera sends and
// run the game's EventDelegate lists with the static current set, as NGUI does; a button that is
// disabled or whose collider is off does not fire. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

internal static class NGUIColliders
{
    // True when the object has no collider or its collider is on.
    public static bool Enabled(GameObject go)
    {
        Collider col = go.GetComponent<Collider>();
        if (col != null)
        {
            return col.enabled;
        }
        Collider2D col2d = go.GetComponent<Collider2D>();
        return col2d == null || col2d.enabled;
    }

    // Switches the collider; false when there is none.
    public static bool Set(GameObject go, bool on)
    {
        Collider col = go.GetComponent<Collider>();
        if (col != null)
        {
            col.enabled = on;
            return true;
        }
        Collider2D col2d = go.GetComponent<Collider2D>();
        if (col2d != null)
        {
            col2d.enabled = on;
            return true;
        }
        return false;
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public GameObject tweenTarget;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    string mNormalSprite;
    public string disabledSprite;
    UISprite mSprite;

    // Enabled and its collider on. Setting it switches the collider, or the component itself
    // when there is no collider, and shows the normal or the disabled sprite.
    public bool isEnabled
    {
        get { return enabled && NGUIColliders.Enabled(gameObject); }
        set
        {
            if (!NGUIColliders.Set(gameObject, value))
            {
                enabled = value;
            }
            UpdateSprite();
        }
    }

    public string normalSprite
    {
        get
        {
            Init();
            return mNormalSprite;
        }
        set
        {
            Init();
            mNormalSprite = value;
            UpdateSprite();
        }
    }

    void Awake()
    {
        Init();
    }

    void OnEnable()
    {
        UpdateSprite();
    }

    void Init()
    {
        if (tweenTarget == null)
        {
            tweenTarget = gameObject;
        }
        if (mSprite == null)
        {
            mSprite = tweenTarget.GetComponent<UISprite>();
            if (mSprite != null && mNormalSprite == null)
            {
                mNormalSprite = mSprite.spriteName;
            }
        }
    }

    void UpdateSprite()
    {
        Init();
        if (mSprite == null)
        {
            return;
        }
        string shown = isEnabled || string.IsNullOrEmpty(disabledSprite) ? mNormalSprite : disabledSprite;
        if (!string.IsNullOrEmpty(shown))
        {
            mSprite.spriteName = shown;
        }
    }

    void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onClick);
            }
            finally
            {
                current = null;
            }
        }
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void Fire(List<EventDelegate> list)
    {
        if (current != null || !NGUIColliders.Enabled(gameObject))
        {
            return;
        }
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = null;
        }
    }

    void OnPress(bool pressed)
    {
        Fire(pressed ? onPress : onRelease);
    }

    void OnClick()
    {
        Fire(onClick);
    }
}

public class UIInput : MonoBehaviour
{
    public enum OnReturnKey
    {
        Default,
        Submit,
        NewLine,
    }

    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public int characterLimit;
    public bool selectAllTextOnFocus = true;
    public OnReturnKey onReturnKey = OnReturnKey.Default;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mValue = "";
    string mDefaultText = "";

    // The typed text, cut to characterLimit. A change shows on the label and runs onChange.
    public string value
    {
        get { return mValue; }
        set { Set(value, true); }
    }

    // Sets the text; with notify a change runs onChange.
    public void Set(string value, bool notify = true)
    {
        string v = value ?? "";
        if (characterLimit > 0 && v.Length > characterLimit)
        {
            v = v.Substring(0, characterLimit);
        }
        if (v == mValue)
        {
            return;
        }
        mValue = v;
        UpdateLabel();
        if (notify)
        {
            Run(onChange);
        }
    }

    // Shown on the label while the input is empty and not selected.
    public string defaultText
    {
        get { return mDefaultText; }
        set
        {
            mDefaultText = value ?? "";
            UpdateLabel();
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value)
            {
                UICamera.selectedObject = gameObject;
            }
            else if (isSelected)
            {
                UICamera.selectedObject = null;
            }
        }
    }

    void Awake()
    {
        UpdateLabel();
    }

    void OnDisable()
    {
        if (selection == this)
        {
            selection = null;
            UpdateLabel();
        }
    }

    void OnSelect(bool selected)
    {
        if (selected)
        {
            selection = this;
        }
        else if (selection == this)
        {
            selection = null;
        }
        UpdateLabel();
    }

    // For the host as for the keyboard's Return: runs onSubmit with current set to this input.
    public void Submit()
    {
        if (gameObject.activeInHierarchy)
        {
            Run(onSubmit);
        }
    }

    void Run(List<EventDelegate> list)
    {
        if (current != null)
        {
            return;
        }
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = null;
        }
    }

    void UpdateLabel()
    {
        if (label == null)
        {
            label = GetComponentInChildren<UILabel>(true);
        }
        if (label != null)
        {
            label.text = mValue.Length == 0 && !isSelected ? mDefaultText : mValue;
        }
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    static readonly List<UIToggle> list = new List<UIToggle>();

    // Toggles of the same non-zero group are exclusive: turning one on turns the others off.
    public int group;
    public UIWidget activeSprite;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
            {
                startsActive = value;
            }
            else if (group == 0 || value || optionCanBeNone)
            {
                Set(value);
            }
        }
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    // Takes the starting state, which runs onChange once as NGUI does.
    void Start()
    {
        if (mStarted)
        {
            return;
        }
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled && NGUIColliders.Enabled(gameObject))
        {
            value = !value;
        }
    }

    void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            return;
        }
        if (mIsActive == state)
        {
            return;
        }
        if (group != 0 && state)
        {
            foreach (UIToggle t in list.ToArray())
            {
                if (t != this && t.group == group)
                {
                    t.Set(false);
                }
            }
        }
        mIsActive = state;
        if (activeSprite != null)
        {
            activeSprite.alpha = state ? 1f : 0f;
        }
        UIToggle previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(onChange);
        }
        finally
        {
            current = previous;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    float mValue = 1f;

    // 0 to 1; a change runs onChange.
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue)
            {
                return;
            }
            mValue = v;
            if (current != null)
            {
                return;
            }
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
    }
}

public class UISlider : UIProgressBar
{
}
