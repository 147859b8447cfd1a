/*
 * Counts down to an expiry time and shows the time left on an optional label. StartTimer stores
 * the target, and if that time has already passed it fires at once. Otherwise Update refreshes the
 * label each frame and fires once the time left reaches zero. The clock is either the local one or
 * the network manager's. Firing clears the label, stops the timer and runs the onTimeOut delegates
 * while the static current points at this timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TTimer : MonoBehaviour
{
    /// <summary>
    /// Set only while onTimeOut delegates run, so handlers can find the timer that fired; while it
    /// is set, any other timer that fires skips its delegates.
    /// </summary>
    public static TTimer current;

    public List<EventDelegate> onTimeOut = new List<EventDelegate>();

    public UILabel label;
    
    private bool localTime;
    private DateTime expireAt;
    private bool playing;

    // Use this for initialization
    void Start ()
    {
        if (!playing)
        {
            if (label != null)
            {
                label.text = string.Empty;
            }
        }
    }

    public void StartTimer(DateTime expireAt, bool isLocalTime)
    {
        this.expireAt = expireAt;
        this.localTime = isLocalTime;
        this.playing = true;

        TryStartTimer();
    }

    public void StopTimer()
    {
        expireAt = DateTime.MinValue;
        playing = false;
        UpdateLabel(0);
    }

    void TryStartTimer()
    {
        double dt = DiffTime();
        if (dt <= 0)
        {
            UpdateLabel(0);
            FireTimeOut();
        }
    }

    double DiffTime()
    {
        DateTime now = localTime ? DateTime.Now : ManagerBase<NetworkManager>.Instance.Now;
        TimeSpan diff = expireAt - now;
        double dtInSec = diff.TotalSeconds;
        if (dtInSec < 0)
        {
            dtInSec = 0;
        }

        return dtInSec;
    }

    void UpdateLabel(double dtInSec)
    {
        if (label == null)
        {
            return;
        }

        label.text = dtInSec == 0 ? string.Empty : StringUtil.GetShortTimeSpanString(TimeSpan.FromSeconds(dtInSec), true);
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }

        double dtInSec = DiffTime();
        // DiffTime clamps negative values to 0, so between 0 and 1 second nothing changes and the
        // label keeps its last value until expiry.
        if (dtInSec >= 1)
        {
            UpdateLabel(dtInSec);
        }
        else if (dtInSec <= 0)
        {
            FireTimeOut();
        }
    }

    void FireTimeOut()
    {
        UpdateLabel(0);
        playing = false;
        if ((onTimeOut.Count > 0) && (current == null) && EventDelegate.IsValid(onTimeOut))
        {
            current = this;
            EventDelegate.Execute(onTimeOut);
            current = null;
        }
    }
}
