using System;
using Animation;
using State;
using UI;
using UI.Map;
using UI.Popup;
using Util;
using CRM.Placement;
using Analytics.Events;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Controls the little loss animation on the hearts in level lose.
    /// </summary>
    public class LoseLevelHearts : MonoBehaviour
    {
        private const string ANIMATOR_TRIGGER_LOSING = "isLosing";
        private const string ANIMATOR_BOOL_EMPTY = "isEmpty";

        #pragma warning disable CS0649
        [SerializeField] private GameObject[] hearts;
        #pragma warning restore CS0649

        /// <summary>
        /// Registers for the intro-finished animator event before emptying the hearts, so the loss
        /// animation can play once the intro ends.
        /// </summary>
        private void Start()
        {
            GlobalState.EventService.AddEventHandler<AnimatorChangeStateEvent>(IntroFinished);
            SetHeartsToEmpty();
        }

        private void OnEnable()
        {
            SetHeartsToEmpty();
        }

        /**Sets the hearts to empty (max hearts - current hearts), so only the current hearts are visible. */
        private void SetHeartsToEmpty()
        {
            var startHeartCount = GlobalState.User.purchasables.hearts.quantity;
            // Walks from the last heart down. Only slots whose index is above the current count
            // are set empty, so with 2 hearts left and 5 slots, slots 3 and 4 go empty and slot 2
            // stays full for the loss animation.
            for (var i = hearts.Length - 1; i > -1; i--)
            {
                if (startHeartCount < i)
                {
                    hearts[i].GetComponent<Animator>().SetBool(ANIMATOR_BOOL_EMPTY, true);
                }
            }
        }

        /**Loss animation callback. Triggers the loss animation on the heart that was lost and sets it to empty. */
        private void IntroFinished()
        {
            // Unsubscribes at once, so the loss animation plays a single time per screen even if
            // more animator events arrive.
            GlobalState.EventService.RemoveEventHandler<AnimatorChangeStateEvent>(IntroFinished);
            State.Hearts hearts = GlobalState.User.purchasables.hearts;

            // The current count is read as the index of the heart just lost. With 3 hearts left,
            // slot 3 holds the heart that was lost.
            var lostHeartIndex = hearts.quantity;

            if (lostHeartIndex >= 0 && lostHeartIndex <= this.hearts.Length)
            {
                // A count equal to the slot count is clamped to the last slot, so the last heart
                // animates and the index stays in range.
                if (lostHeartIndex == this.hearts.Length)
                {
                    lostHeartIndex -= 1;
                }

                Animator targetAnimator = this.hearts[lostHeartIndex].GetComponent<Animator>();
                targetAnimator.SetTrigger(ANIMATOR_TRIGGER_LOSING);
                FrameUtil.OnNextFrame(() => targetAnimator.SetBool(ANIMATOR_BOOL_EMPTY, true)); // Make sure that Trigger starts first.
            }
            else
            {
                // A negative count, or one above the slot count, only sends a report and leaves
                // the hearts as they are.
                LogHelper.SendReport("LoseLevelHearts - Hearts out of range",
                    string.Format("Current Hearts Out of Range:[currentHearts:{0},hearts.Length:{1},GoldenHeartIsActive:{2}]",
                    lostHeartIndex,
                    this.hearts.Length,
                    hearts.GoldenHeartIsActive));
            }
        }
    }
}
