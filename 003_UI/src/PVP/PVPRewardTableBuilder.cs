/*
 * Builds the PVP rewards table on Start. It turns the inspector list of reward-name and sprite
 * pairs into a lookup, then adds one PVPRewardEntry row per final reward of the current event, in
 * the event's order.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace PVP
{
    using Service;

    public class PVPRewardTableBuilder : MonoBehaviour
    {
        [System.Serializable] 
        public class RewardIcon
        {
            public string reward;
            public Sprite icon;
        }

        [SerializeField]
        private List<RewardIcon> rewardIcons;

        [SerializeField]
        private GameObject entryPrefab;

        [SerializeField]
        private Transform contentTransform;

        public void Start()
        {
            PVPService pvpService = GlobalState.PVPService;
            // ToDictionary throws ArgumentException if two RewardIcon entries share the same
            // reward name.
            var rewardIconBindings = this.rewardIcons.ToDictionary(rewardIcon => rewardIcon.reward, rewardIcon => rewardIcon.icon);

            foreach (FinalRewardInfo rewardInfo in pvpService.Event.finalRewards)
            {
                GameObject go = GameObject.Instantiate(this.entryPrefab, this.contentTransform, false);
                PVPRewardEntry entry = go.GetComponent<PVPRewardEntry>();
                entry.Initialize(rewardInfo, rewardIconBindings);
            }
        }
    }
}
