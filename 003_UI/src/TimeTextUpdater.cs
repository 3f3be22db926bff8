/*
 * Base for countdown labels. Subclasses supply GetCurrentSeconds. While ticking, UpdateText runs
 * once at once and then every second through InvokeRepeating, and it writes the formatted time
 * only when the seconds are positive. IsTickActive ties ticking to OnEnable and OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Util;

public abstract class TimeTextUpdater : MonoBehaviour
{
    [SerializeField] protected Text timerText;
    [SerializeField] protected bool showHours;
    protected bool IsTickActive
    {
        get { return isTickActive; }
        set
        {
            // Ignoring unchanged values means the extra OnEnable call from Start never schedules a
            // second repeating invoke.
            if (value != isTickActive)
            {
                isTickActive = value;
                if (isTickActive)
                {
                    // The invoke is bound by method name, so renaming UpdateText stops the ticking
                    // without a compile error.
                    InvokeRepeating("UpdateText", 1, 1);
                    UpdateText();
                }
                else
                {
                    CancelInvoke("UpdateText");
                }
            }
        }
    }
    private bool isTickActive;

    protected virtual void OnEnable()
    {
        IsTickActive = true;
    }

    protected virtual void OnDisable()
    {
        IsTickActive = false;
    }

    protected void RestartTicking()
    {
        // Restarts the cadence even when ticking is already on, without touching isTickActive.
        CancelInvoke("UpdateText");
        InvokeRepeating("UpdateText", 1, 1);
        UpdateText();
    }
    
    public void UpdateText()
    {
        long currentSeconds = GetCurrentSeconds();
        // Zero or negative leaves the current text, so subclasses can show their own text once a
        // countdown ends.
        if (currentSeconds > 0)
        {
            timerText.text = GetFormattedTimeString(currentSeconds);
        }
    }
    
    protected virtual string GetFormattedTimeString(long currentSeconds)
    {
        var span = TimeSpan.FromSeconds(currentSeconds);
        string result = string.Empty;
        // 3725 seconds gives "1:02:05" with showHours, and "62:05" without it.
        if (showHours && span.TotalHours >= 1)
        {
            result = string.Format("{0}:{1:D2}:{2:D2}", (int) span.TotalHours, span.Minutes, span.Seconds);
        }
        else
        {
            result = string.Format("{0}:{1:D2}", (int) span.TotalMinutes, span.Seconds);
        }

        return result;
    }

    protected abstract long GetCurrentSeconds();

    void Start()
    {
        if (this.enabled) 
        {
            OnEnable();
        }
    }
}
