/*
 * Decides on state entry whether a first-time player must accept a consent popup before the
 * animator advances. When level entry 1 has no positive score, the GDPR popup takes priority over
 * the Korean terms popup. Either popup sets Advance only from its affirmative action, and every
 * other case advances at once.
 */
using System;
using System.Collections.Generic;
using UI.Popup;
using UnityEngine;

public sealed class KoreanTOSGDPRCheck : StateMachineBehaviour {
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // A positive score here skips both popups.
        if (GlobalState.User.levels[1].score <= 0) {
            if (NeedsToShowGDPR) { //  lets show the GDPR, we are in EU time zone or close to it
                GlobalState.PopupService.Enqueue(
                new GenericPopupConfig {
                    Type = PopupType.GDPR,
                    affirmativeActions = new List<Action> {
                        delegate {
                            animator.SetTrigger("Advance");
                        }
                    }
                });
            } else if (NeedsToShowKoreanTOS) {
                GlobalState.PopupService.Enqueue(
                new GenericPopupConfig {
                    Type = PopupType.KoreanTOS,
                    affirmativeActions = new List<Action> {
                        delegate {
                            animator.SetTrigger("Advance");
                        }
                    }
                });
            } else {
                animator.SetTrigger("Advance");
            }
        } else {
            animator.SetTrigger("Advance");
        }
    }

    private bool NeedsToShowKoreanTOS {
        get {
            // Compared as an exact string.
            return GlobalState.TranslationService.CurrentLocale == "ko-KR";
        }
    }

    private bool NeedsToShowGDPR {
        get {
            //  get the offset from UTC time, if user is in EU then we need to show GDPR
            double utcOffset = System.TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalHours;
            // Example: UTC+1 gives 1.0 and shows GDPR, while UTC-5 or UTC+5.5 does not. The 0.1
            // margins keep offsets 0 and 3 inside the range.
            return ((utcOffset >= -0.1 && utcOffset <= 3.1));
        }
    }
}
