/*
 * Sends an analytics event each time the sound-effects or music setting flips, and stops reporting
 * for a while when flips come too fast. Start waits for the global initialization event, then
 * Setup subscribes OnSettingsChanged to the user's settings. Each call compares the settings with
 * cached flags and dispatches one event per changed flag. The first reported change starts
 * BlockSpam, which counts events for about one second; at four or more, it ignores every setting
 * change for five seconds, then resets the count.
 */
using System.Collections;
using UnityEngine;

namespace Analytics
{
    public class SoundAnalyticsDispatcher : MonoBehaviour
    {
        const float blockTime = 5.0f;
        const float spamDetectionTimer = 1.0f;
        const int spamThreshold = 4;

        /// <summary>
        /// Both cached flags start false, so a first call with sfxOn true reports "game_sound" as
        /// on.
        /// </summary>
        bool soundOn;
        bool musicOn;
        bool blocked;
        int eventCount;
        Coroutine spamRoutine;

        void Start()
        {
            GlobalState.EventService.AddEventHandler<GSInitializedEvent>(Setup);
        }

        void Setup()
        {
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(Setup);
            GlobalState.User.settings.AddListener(OnSettingsChanged);
        }

        void OnSettingsChanged(Observable target)
        {
            // Changes made while blocked are not cached, so the next unblocked call compares
            // against the values from before the block.
            if (!blocked)
            {
                var settings = target as State.Settings;
                if (soundOn != settings.sfxOn)
                {
                    soundOn = settings.sfxOn;
                    DispatchNewEvent(soundOn, "game_sound");
                }
                if (musicOn != settings.musicOn)
                {
                    musicOn = settings.musicOn;
                    DispatchNewEvent(musicOn, "game_music");
                }

                if (spamRoutine == null)
                {
                    spamRoutine = StartCoroutine(BlockSpam());
                }
            }
        }

        void DispatchNewEvent(bool state, string id)
        {
            GlobalState.EventService.Dispatch(new Events.VolumeChangedEvent(id, state ? "1" : "0"));
            eventCount++;
        }

        IEnumerator BlockSpam()
        {
            float timer = spamDetectionTimer;
            while (timer >= 0)
            {
                timer -= Time.deltaTime;
                if (eventCount >= spamThreshold)
                {
                    blocked = true;
                    break;
                }
                yield return null;
            }
            if (blocked)
            {
                yield return new WaitForSeconds(blockTime);
                blocked = false;
            }
            eventCount = 0;
            spamRoutine = null;
        }
    }
}
