/*
 * Adds PVP markers to one map cell once the PVP service is enabled, and waits for
 * GroupAssignedEvent if it is not yet. The cell's level comes from the parent object's name. A
 * portrait is spawned for every ranked user whose progress gap equals this cell's distance from
 * the player's max level. While the event is running, a reward icon is also spawned for each
 * intermediate reward that lands on this cell. Later claim events hide the reward icon or all
 * icons, and OnDestroy drops the subscriptions.
 */
using UnityEngine;

namespace PVP
{
    public class PVPMapIcons : MonoBehaviour
    {
        [SerializeField]
        private GameObject portraitContainerIcon;

        [SerializeField]
        private Transform portraitContainerIconContainer;

        [SerializeField]
        private GameObject portraitPrefab;

        [SerializeField]
        private Transform portraitContainer;

        [SerializeField]
        private GameObject rewardPrefab;

        [SerializeField]
        private Transform rewardAnchor;

        /// <summary>
        /// Set by the last intermediate reward placed on this cell. It is true when that reward
        /// sits exactly at the player's current progress, which lets PossiblyHideRewardIcon hide
        /// the icon on the next intermediate claim.
        /// </summary>
        private bool hideOnIntermediateClaim;

        private void Start()
        {
            if (GlobalState.PVPService.Enabled)
            {
                this.ShowIcons();
            }
            else
            {
                GlobalState.EventService.AddEventHandler<GroupAssignedEvent>(this.OnGroupAssigned);
            }
        }

        private void OnGroupAssigned()
        {
            GlobalState.EventService.RemoveEventHandler<GroupAssignedEvent>(this.OnGroupAssigned);
            this.ShowIcons();
        }

        private void ShowIcons()
        {
            GlobalState.EventService.AddEventHandler<ClaimedIntermediateRewardEvent>(this.PossiblyHideRewardIcon);
            GlobalState.EventService.AddEventHandler<ClaimedFinalRewardEvent>(this.HideIcons);

            Service.PVPService pvp = GlobalState.PVPService;
            long maxLevel = GlobalState.User.maxLevel;
            // The parent's name must be a decimal integer, or Convert.ToInt32 throws. With
            // maxLevel 40 and a parent named 43, cellOffset is 3.
            int cell = System.Convert.ToInt32(this.transform.parent.name);
            long cellOffset = cell - maxLevel;

            System.Collections.Generic.List<User> positionsLocal = pvp.Positions;

            bool displayIndicator = false;
            // Walks the ranking from last to first, so higher-ranked users are instantiated later
            // and become later siblings in portraitContainer.
            for (int i = positionsLocal.Count - 1; i >= 0; i--)
            {
                if (positionsLocal[i].ProgressDifference == cellOffset)
                {
                    displayIndicator = true;
                    GameObject go = GameObject.Instantiate(this.portraitPrefab, this.portraitContainer, false);
                    PVPPosition portraitIndicator = go.GetComponent<PVPPosition>();
                    portraitIndicator.Initialize(positionsLocal[i]);
                }
            }

            // The container icon is added once, however many portraits were spawned.
            if (displayIndicator)
            {
                GameObject.Instantiate(this.portraitContainerIcon, this.portraitContainerIconContainer, false);
            }

            if (pvp.TimeRemaining > 0)
            {
                long userProgress = GlobalState.PVPService.User.Progress;
                foreach (IntermediateReward reward in pvp.Event.intermediateRewards)
                {
                    long scoreDifference = reward.score - userProgress;

                    // A reward at the player's exact progress counts only when
                    // HasIntermediateRewards is set, and rewards with a negative difference are
                    // never placed. With progress 7 and a reward score of 10, scoreDifference is 3
                    // and the icon appears on cell maxLevel + 3.
                    bool showFinalReward = scoreDifference == 0 && pvp.HasIntermediateRewards;
                    if ((showFinalReward
                            || scoreDifference > 0)
                        && (maxLevel + scoreDifference) == cell)
                    {
                        this.hideOnIntermediateClaim = showFinalReward;
                        GameObject.Instantiate(this.rewardPrefab, this.rewardAnchor, false);
                    }
                }
            }
        }

        private void HideIcons()
        {
            this.HideRewardIcon();
            GlobalState.EventService.RemoveEventHandler<ClaimedFinalRewardEvent>(this.HideIcons);
            this.portraitContainer.gameObject.SetActive(false);
            this.portraitContainerIconContainer.gameObject.SetActive(false);
        }

        private void HideRewardIcon()
        {
            // This removes the PossiblyHideRewardIcon subscription.
            GlobalState.EventService.RemoveEventHandler<ClaimedIntermediateRewardEvent>(this.PossiblyHideRewardIcon);
            this.rewardAnchor.gameObject.SetActive(false);
        }

        private void PossiblyHideRewardIcon()
        {
            if (this.hideOnIntermediateClaim)
            {
                this.HideRewardIcon();
            }
        }

        private void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<GroupAssignedEvent>(this.OnGroupAssigned);
            GlobalState.EventService.RemoveEventHandler<ClaimedIntermediateRewardEvent>(this.PossiblyHideRewardIcon);
            GlobalState.EventService.RemoveEventHandler<ClaimedFinalRewardEvent>(this.HideIcons);
        }
    }
}
