/*
 * Reports the user's sound-effect and music on/off settings to analytics and stops reporting after
 * rapid toggling. Once global state is initialized it listens to user settings, compares each
 * notification with its cached flags and dispatches an event only for a flag that changed. The
 * first change starts a watch coroutine; four or more events within about one second block all
 * changes for five seconds.
 */
using UnityEngine;
using System.Collections;
using State;

namespace Analytics
{
    public class SoundAnalyticsDispatcher : MonoBehaviour
    {
        const float blockTime = 5f;
        const float spamDetectionTimer = 1f;
        const int spamThreshold = 4;

        bool soundOn;
        bool musicOn;
        /// <summary>
        /// While true, settings changes are neither reported nor cached, so the next unblocked
        /// change is compared with the last recorded flags.
        /// </summary>
        bool blocked;

        int eventCount;
        Coroutine spamRoutine;

        void Start() {
            GlobalState.EventService.AddEventHandler<GSInitializedEvent>(Setup);
        }

        void Setup() {
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(Setup);
            GlobalState.User.settings.AddListener(OnSettingsChanged);
        }

        void OnSettingsChanged(Observable target) {
            if (blocked == false) {
                var settings = target as Settings;

                if (soundOn != settings.sfxOn) {
                    soundOn = settings.sfxOn;
                    DispatchNewEvent(soundOn, "game_sound");
                }

                if (musicOn != settings.musicOn) {
                    musicOn = settings.musicOn;
                    DispatchNewEvent(musicOn, "game_music");
                }

                if(spamRoutine == null) {
                    spamRoutine = StartCoroutine(BlockSpam());
                }
            }
        }

        /// <summary>
        /// Sends "1" for on and "0" for off, and counts the event for the spam check.
        /// </summary>
        void DispatchNewEvent(bool state, string id) {
            GlobalState.EventService.Dispatch(new Events.VolumeChangedEvent(id, state == false ? "0" : "1"));
            eventCount++;
        }

        IEnumerator BlockSpam() {
            float timer = spamDetectionTimer;

            while(timer >= 0f) {
                timer -= Time.deltaTime;

                if(eventCount >= spamThreshold) {
                    blocked = true;
                    break;
                }

                yield return null;
            }

            if(blocked) {
                yield return new WaitForSeconds(blockTime);
                blocked = false;
            }

            eventCount = 0;
            spamRoutine = null;
        }
    }
}
