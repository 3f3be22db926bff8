/*
 * Checkbox reward whose animator enters its initialized state on Setup and holds the collected
 * state once Collect sets the bool. Its text shows only the amount, whatever rewards are passed.
 */
using UnityEngine;
using Rewards.Model;
using System.Collections.Generic;

namespace LiveEvents.UI
{
    /// <summary>
    /// The UI controller for checkbox rewards.
    /// </summary>
    public sealed class LiveEventCheckBox : LiveEventReward
    {
        const string COLLECTED   = "Collected";
        const string INITIALIZED = "Initialized";

        [SerializeField] private Animator animator;

        public override void Setup(List<RewardInfo> rewards, int amount, bool complete)
        {
            base.Setup(rewards, amount, complete);
            animator.SetTrigger(INITIALIZED);
        }

        public override void Collect()
        {
            animator.SetBool(COLLECTED, true);
        }

        protected override void SetupText(List<RewardInfo> rewards, int amount)
        {
            rewardText.text = amount.ToString();
        }
    }
}
