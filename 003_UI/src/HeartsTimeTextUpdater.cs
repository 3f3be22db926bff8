/*
 * Drives the heart timer label. It shows the time left on unlimited life if any, else on the
 * golden heart, else until the next heart regenerates. It shows the translated "full" text when no
 * countdown applies and lives can be lost. Ticking comes from the TimeTextUpdater base.
 * HeartsChangedEvent fires onHeartsAdded on a rise, then either stops ticking at max hearts or
 * restarts it.
 */
using UnityEngine;
using Util;
/// <summary>
/// Updates a UI.Text component to show the time remaining until a player
/// regenerates the next heart.
/// </summary>
public class HeartsTimeTextUpdater : TimeTextUpdater
{
    private const string TEXT_FULL_TRANSLATION_KEY = "map_hearttimer";
    /// <summary>
    /// One hour in seconds (3600), used to decide when the timer needs an hours field.
    /// </summary>
    int ONE_HOUR = 60 * 60;
    [SerializeField] UnityEngine.Events.UnityEvent onHeartsAdded;

    State.Hearts HeartsUserState 
    {
        get { return GlobalState.User.purchasables.hearts; }
    }

    protected override long GetCurrentSeconds()
    {
        long timeRemainingForGoldenHeart = HeartsUserState.GoldenHeartSecondsRemaining;
        long timeRemainingForUnlimitedLife = HeartsUserState.UnlimitedLifeSecondsRemaining;

        long currentSeconds;
        // Unlimited life takes priority over the golden heart when both are running.
        if (timeRemainingForUnlimitedLife > 0)
        {
            EnableHours(timeRemainingForUnlimitedLife);
            currentSeconds = timeRemainingForUnlimitedLife;
            timerText.alignment = TextAnchor.MiddleCenter;
        }
        else if (timeRemainingForGoldenHeart > 0)
        {
            EnableHours(timeRemainingForGoldenHeart);
            currentSeconds = timeRemainingForGoldenHeart;
        }
        else
        {
            currentSeconds = HeartsUserState.SecondsUntilNextHeart;
            // Zero or less means no heart is pending. The full text is written here, and the base
            // UpdateText skips non-positive values, so the full text stays.
            if (currentSeconds <= 0)
            {
                SetTextToShowFull();
                IsTickActive = false;
            }
        }

        return currentSeconds;
    }

    protected override void OnEnable()
    {
        GlobalState.EventService.AddEventHandler<HeartsChangedEvent>(HandleOnHeartsChangedEvent);
        State.Hearts heartsState = HeartsUserState;
        // At max hearts, with lives that can be lost, the full text is shown and ticking is never
        // started. In every other case the base starts the one-second tick.
        if (heartsState.quantity == heartsState.MaxHearts && heartsState.CanLoseLives)
        {
            SetTextToShowFull();
        }
        else
        {
            base.OnEnable();
        }
    }

    protected override void OnDisable()
    {
        GlobalState.EventService.RemoveEventHandler<HeartsChangedEvent>(HandleOnHeartsChangedEvent);
        base.OnDisable();
    }

    void HandleOnHeartsChangedEvent(HeartsChangedEvent heartsChangedEvent)
    {
        // onHeartsAdded fires only when the count rose and this component is enabled.
        if (heartsChangedEvent.previous < heartsChangedEvent.current && this.enabled)
        {
            onHeartsAdded.Invoke();
        }

        if(heartsChangedEvent.current == HeartsUserState.MaxHearts && HeartsUserState.CanLoseLives)
        {
            SetTextToShowFull();
            IsTickActive = false;
        }
        else
        {
            // Restarting resets the one-second cadence to the moment of the change and redraws at
            // once.
            RestartTicking();
        }

    }
    
    protected override string GetFormattedTimeString(long currentSeconds)
    {
        return Util.DateTimeUtil.ReadableStringForUnixTimestamp(currentSeconds);
    }

    private void SetTextToShowFull()
    {
        timerText.text = GlobalState.TranslationService.GetTranslationForKey(TEXT_FULL_TRANSLATION_KEY);
    }

    private void EnableHours(long time)
    {
        // This method only ever turns hours on: 3601 seconds sets it, 3600 does not.
        if(time > ONE_HOUR)
        {
            showHours = true;
        }
    }
}
