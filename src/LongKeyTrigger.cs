/*
 * Turns a held press into repeated, accelerating changes of a LongKeyTarget's value, and relays
 * clicks to NGUI event delegates. NGUI's OnPress sets isPressed. Update then adds up the hold time
 * and, after half a second, starts one increase or decrease coroutine, chosen by SetDefaultValue.
 * Each coroutine tick writes the clamped value through UpdateValue, which also runs the
 * SetCallback callback. Releasing or ForceRelease clears the flags, and the running coroutine
 * exits on its next tick.
 */
using System.Collections.Generic;
using UnityEngine;

public class LongKeyTrigger : MonoBehaviour
{
    /// <summary>
    /// Set only while the onClick delegates run, so a handler can read which trigger fired; while
    /// it is set, nested clicks are blocked.
    /// </summary>
    public static LongKeyTrigger current;
    public LongKeyTarget longKeyTarget;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    const float EventStartTime = 0.5f;
    const float EventValueGap  = 0.2f;

    private bool isPressed      = false;
    private float pressedTime   = 0;
    private bool startPressEvent = false;
    private bool isDoing = false;

    private int maxValue = int.MaxValue;
    private int minValue = int.MinValue;
    private bool isIncrease = true;
    private int deltaValue = 1;

    public bool isColliderEnabled
    {
        get
        {
            Collider c0 = GetComponent<Collider>();
            // A 3D collider, if present, decides; otherwise a 2D one does. With neither, presses
            // and clicks are ignored.
            if (c0 != null) return c0.enabled;

            Collider2D c1 = GetComponent<Collider2D>();
            return c1 != null && c1.enabled;
        }
    }

    public void SetDefaultValue(bool isIncrease, int max, int min, int deltaValue = 1) {
        this.isIncrease = isIncrease;
        maxValue = max;
        minValue = min;
        this.deltaValue = deltaValue;
    }

    private Core.Action ChangeValue;
    public void SetCallback(Core.Action ChangeVal)
    {
        ChangeValue = ChangeVal;
    }

    void Update()
    {
        if (isPressed)
        {
            pressedTime = pressedTime + Time.deltaTime;
            if (pressedTime > EventStartTime)
            {
                if (isDoing == false)
                {
                    startPressEvent = true;
                    // isDoing keeps one coroutine per press and is cleared only on release.
                    isDoing = true;

                    if (isIncrease)
                        StartCoroutine(LongPressIncrease());
                    else
                        StartCoroutine(LongPressDecrease());
                }
            }
        }
    }

    System.Collections.IEnumerator LongPressIncrease()
    {
        while (startPressEvent)
        {
            // The step grows with hold time. After 1.0 s held, (1.0 - 0.5) / 0.2 truncates to 2,
            // so each 0.1 s tick adds 2 * deltaValue. In the first 0.2 s the step is 0 and nothing
            // changes. pressedTime uses scaled time, while the ticks wait in real time.
            int increaseValue = ((int)((pressedTime - EventStartTime) / EventValueGap)) * deltaValue;
            if (increaseValue > 0)
            {
                int value = longKeyTarget.GetCurrentValue() + increaseValue;
                value = Mathf.Min(value, maxValue);
                UpdateValue(value);
            }

            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    System.Collections.IEnumerator LongPressDecrease()
    {
        while (startPressEvent)
        {
            int decreaseValue = ((int)((pressedTime - EventStartTime) / EventValueGap)) * deltaValue;
            if (decreaseValue > 0)
            {
                int value = longKeyTarget.GetCurrentValue() - decreaseValue;
                value = Mathf.Max(value, minValue);
                UpdateValue(value);
            }

            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    void OnPress(bool pressed)
    {
        if (!isColliderEnabled)
            return;

        isPressed = pressed;
        if (isPressed == false)
        {
            isDoing = false;
            startPressEvent = false;
            // Resetting here makes the next press wait the full half second again.
            pressedTime = 0;
        }
    }

    public void UpdateValue(int value)
    {
        if (longKeyTarget != null)
            longKeyTarget.UpdateTargetValue(value);

        if (ChangeValue != null)
        {
            ChangeValue();
        }
    }

    void OnClick()
    {
        if (current != null || !isColliderEnabled)
            return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }

    public void ForceRelease()
    {
        isPressed = false;
        if (isPressed == false)
        {
            isDoing = false;
            startPressEvent = false;
            pressedTime = 0;
        }
    }
}
