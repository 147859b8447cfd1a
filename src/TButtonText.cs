/*
 * Styles an NGUI label as a button face. Pressing, releasing and disabling switch between three
 * TextEffect sets, and each switch writes font size, colors, outline and gradient onto the label.
 * The enabled state is read from and written to the object's 3D or 2D collider, falling back to
 * the component's own enabled flag. Writing it also switches between the normal and disabled
 * looks. OnInit finds the label, optionally overwrites the three sets with the static presets, and
 * anchors the label; most entry points run it lazily until it succeeds. SetState writes to the
 * label only when the state actually changes.
 */
using UnityEngine;

[ExecuteInEditMode]
// Button script attached to labels.
public class TButtonText : MonoBehaviour
{
    public UILabel target;
    
    // state for button pressing.
    protected enum State
    {
        /// <summary>
        /// Undefined is the default value of currentState, so the first SetState to any other state
        /// always writes the label.
        /// </summary>
        Undefined,
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    [System.Serializable]
    public class TextEffect
    {
        public Color color = Color.white;
        public UILabel.Effect effectStyle;
        public Color effectColor = Color.white;
        public Vector2 effectDistance = new Vector2(1.5f, 1.5f);
        public bool applyGradient = false;
        public Color gradientTop = Color.white;
        public Color gradientBottom = Color.white;
    }

    /// <summary>
    /// PresetNormal is public and not readonly, so other code can replace it; PresetPressed and
    /// PresetDisabled cannot be replaced. Normal and pressed hold identical values, so by default
    /// pressing does not change the look.
    /// </summary>
    static public TextEffect PresetNormal = new TextEffect()
    {
        color = Color.white,
        effectStyle = UILabel.Effect.Outline8,
        effectColor = new Color32(77, 45, 0, 255),
        effectDistance = new Vector2(1.5f, 1.5f),
        applyGradient = false,
        gradientTop = Color.white,
        gradientBottom = Color.white,
    };

    static readonly TextEffect PresetPressed = new TextEffect()
    {
        color = Color.white,
        effectStyle = UILabel.Effect.Outline8,
        effectColor = new Color32(77, 45, 0, 255),
        effectDistance = new Vector2(1.5f, 1.5f),
        applyGradient = false,
        gradientTop = Color.white,
        gradientBottom = Color.white,
    };

    static readonly TextEffect PresetDisabled = new TextEffect()
    {
        color = Color.white,
        effectStyle = UILabel.Effect.Outline8,
        effectColor = new Color32(82, 82, 82, 255),
        effectDistance = new Vector2(1.5f, 1.5f),
        applyGradient = false,
        gradientTop = Color.white,
        gradientBottom = Color.white,
    };

    static int PresetFontSize = 22;

    public bool anchorToButton = false;
    public bool applyPreset = false;
    /// <summary>
    /// Each instance set starts as a field-by-field copy of its preset, so editing it never alters
    /// the shared preset object. Values serialized on a saved object then replace these defaults.
    /// </summary>
    public TextEffect normal = new TextEffect()
    {
        color = PresetNormal.color,
        effectStyle = PresetNormal.effectStyle,
        effectColor = PresetNormal.effectColor,
        effectDistance = PresetNormal.effectDistance,
        applyGradient = PresetNormal.applyGradient,
        gradientTop = PresetNormal.gradientTop,
        gradientBottom = PresetNormal.gradientBottom,
    };
    public TextEffect pressed = new TextEffect()
    {
        color = PresetPressed.color,
        effectStyle = PresetPressed.effectStyle,
        effectColor = PresetPressed.effectColor,
        effectDistance = PresetPressed.effectDistance,
        applyGradient = PresetPressed.applyGradient,
        gradientTop = PresetPressed.gradientTop,
        gradientBottom = PresetPressed.gradientBottom,
    };
    public TextEffect disabled = new TextEffect()
    {
        color = PresetDisabled.color,
        effectStyle = PresetDisabled.effectStyle,
        effectColor = PresetDisabled.effectColor,
        effectDistance = PresetDisabled.effectDistance,
        applyGradient = PresetDisabled.applyGradient,
        gradientTop = PresetDisabled.gradientTop,
        gradientBottom = PresetDisabled.gradientBottom,
    };

    public int fontSize = PresetFontSize;

    private bool initDone = false;
    private State currentState;

    /// <summary>
    /// The getter returns false when the component is disabled. Otherwise it is true only if a 3D
    /// collider is enabled or, failing that, a 2D collider is enabled, so an enabled component
    /// without any collider still reads false.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            if (enabled == false) return false;

            var col = GetComponent<Collider>();
            if (col && col.enabled) return true;

            var col2d = GetComponent<Collider2D>();
            return col2d && col2d.enabled;
        }
        // The setter toggles the first collider found, 3D before 2D, and switches the look. With
        // neither collider present, only the component's enabled flag changes, and Unity's
        // OnEnable or OnDisable then runs.
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null)
            {
                c.enabled = value;
                SetState(value ? State.Normal : State.Disabled, false);
            }
            else
            {
                Collider2D c2d = GetComponent<Collider2D>();

                if (c2d != null)
                {
                    c2d.enabled = value;
                    SetState(value ? State.Normal : State.Disabled, false);
                }
                else enabled = value;
            }
        }
    }

    void Awake()
    {
        if (!initDone)
        {
            OnInit();
        }
    }

    /// <summary>
    /// Applies the look that matches the collider state read at this moment.
    /// </summary>
    void Start()
    {
        if (isEnabled == false)
            SetState(State.Disabled, true);
        else
            SetState(State.Normal, true);
    }

    /// <summary>
    /// initDone is set first and cleared again when no label exists, so later events retry
    /// initialization until a label is found.
    /// </summary>
    void OnInit()
    {
        initDone = true;

        if (target == null)
            target = this.gameObject.GetComponent<UILabel>();

        if (target == null)
        {
            initDone = false;
            return;
        }

        // With applyPreset on, the serialized fontSize and all three sets are overwritten each
        // time initialization succeeds.
        UsePreset();
        UpdateAnchor();
    }

    void UpdateAnchor()
    {
        // Anchors the label's edges to this object with zero offsets, so the label follows the
        // object's bounds.
        if (anchorToButton)
            target.SetAnchor(gameObject, 0, 0, 0, 0);
    }

    void UsePreset()
    {
        if (applyPreset)
        {
            fontSize = PresetFontSize;
            
            normal.color = PresetNormal.color;
            normal.effectStyle = PresetNormal.effectStyle;
            normal.effectColor = PresetNormal.effectColor;
            normal.effectDistance = PresetNormal.effectDistance;
            normal.applyGradient = PresetNormal.applyGradient;
            normal.gradientTop = PresetNormal.gradientTop;
            normal.gradientBottom = PresetNormal.gradientBottom;

            pressed.color = PresetPressed.color;
            pressed.effectStyle = PresetPressed.effectStyle;
            pressed.effectColor = PresetPressed.effectColor;
            pressed.effectDistance = PresetPressed.effectDistance;
            pressed.applyGradient = PresetPressed.applyGradient;
            pressed.gradientTop = PresetPressed.gradientTop;
            pressed.gradientBottom = PresetPressed.gradientBottom;

            disabled.color = PresetDisabled.color;
            disabled.effectStyle = PresetDisabled.effectStyle;
            disabled.effectColor = PresetDisabled.effectColor;
            disabled.effectDistance = PresetDisabled.effectDistance;
            disabled.applyGradient = PresetDisabled.applyGradient;
            disabled.gradientTop = PresetDisabled.gradientTop;
            disabled.gradientBottom = PresetDisabled.gradientBottom;
        }
    }

    /// <summary>
    /// Re-enabling resets to the normal look, and reapplies the pressed look if the current touch
    /// is still pressing this object. Before initialization only the disabled case is applied here.
    /// </summary>
    void OnEnable()
    {
        if (isEnabled)
        {
            if (initDone)
            {
                OnHover(false);
                if (UICamera.currentTouch != null
                    && UICamera.currentTouch.pressed == this.gameObject)
                {
                    OnPress(true);
                }
            }
        }
        else
        {
            SetState(State.Disabled, true);
        }
    }

    /// <summary>
    /// Leaves the normal look on the label while disabled, so a later re-enable does not start from
    /// the pressed look.
    /// </summary>
    void OnDisable()
    {
        if (initDone && target != null)
        {
            SetState(State.Normal, true);
        }
    }

    /// <summary>
    /// isOver is ignored: hovering in and out both map to Normal, because there is no hover
    /// TextEffect set.
    /// </summary>
    void OnHover(bool isOver)
    {
        if (isEnabled)
        {
            if (!initDone)
            {
                OnInit();
            }

            if (target != null)
            {
                SetState(State.Normal, false);
            }
        }
    }

    /// <summary>
    /// Press changes apply only while NGUI is handling a touch, meaning UICamera.currentTouch is
    /// set.
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (isEnabled && UICamera.currentTouch != null)
        {
            if (!initDone)
            {
                OnInit();
            }

            if (target != null)
            {
                if (isPressed)
                {
                    SetState(State.Pressed, false);
                }
                else
                {
                    SetState(State.Normal, false);
                }
            }
        }
    }
    /// <summary>
    /// Forces initialization here, so SetState also works when called before Awake, for example
    /// from the isEnabled setter.
    /// </summary>
    void SetState(State state, bool instant)
    {
        if (!initDone)
        {
            initDone = true;
            OnInit();
        }

        if (currentState != state)
        {
            currentState = state;
            switch (state)
            {
                case State.Pressed:
                    {
                        SetTextEffect(pressed);
                        break;
                    }
                case State.Disabled:
                    {
                        SetTextEffect(disabled);
                        break;
                    }
                // Normal, Hover and Undefined all use the normal set.
                default:
                    {
                        SetTextEffect(normal);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Every styling field of the label is overwritten, including fontSize, so edits made directly
    /// on the label are lost at the next state change.
    /// </summary>
    void SetTextEffect(TextEffect effect)
    {
        if (target == null)
            return;

        target.fontSize = fontSize;
        target.color = effect.color;
        target.effectStyle = effect.effectStyle;
        target.effectColor = effect.effectColor;
        target.effectDistance = effect.effectDistance;
        target.applyGradient = effect.applyGradient;
        target.gradientTop = effect.gradientTop;
        target.gradientBottom = effect.gradientBottom;
    }
}
