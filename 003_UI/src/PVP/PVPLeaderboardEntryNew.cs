/*
 * Fills one leaderboard row from the PVP service's ranked user list. Initialize reads the user at
 * the given index and styles the row by its one-based rank. It then shows either the enrolled
 * player's own level, or another user's gap to the player with a colored arrow. Last, it passes
 * the matching final reward, if any, to a PVPRewardEntryNew child, with a lookup from reward name
 * to sprite built from the serialized icon list.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace PVP
{
    public class PVPLeaderboardEntryNew : PVPEntryStyler
    {
        [SerializeField]
        private Text userName;

        [SerializeField]
        private Text progressText;

        [SerializeField]
        private Text ordinalPosition;

        [SerializeField]
        private Image portrait;

        [SerializeField]
        private Graphic arrow;

        [SerializeField]
        private Color aheadColor;

        [SerializeField]
        private Color behindColor;

        [SerializeField]
        private List<PVPRewardTableBuilder.RewardIcon> rewardIcons;

        [SerializeField]
        private string levelLocalizationKey;

        [SerializeField]
        private string levelsLocalizationKey;

        [SerializeField]
        private string youLocalizationKey;

        private Service.PVPService pvp;
        /// <summary>
        /// Zero-based index into pvp.Positions, kept so SetRewards can look up this row's reward by
        /// the same index.
        /// </summary>
        private int currentPosition;

        public void Initialize(int position, Dictionary<int, FinalRewardInfo> userRewards)
        {
            this.pvp = GlobalState.PVPService;
            this.currentPosition = position;

            Service.TranslationService translationService = GlobalState.TranslationService;

            User user = this.pvp.Positions[this.currentPosition];
            User eventWinner = this.pvp.Positions[0];

            // A reference comparison with the service's own User object decides whether this row
            // is the player.
            bool isEnrolled = user == this.pvp.User;

            // Style takes a one-based rank, so index 0 is styled as rank 1.
            this.Style(this.currentPosition + 1, isEnrolled);
            this.userName.text = user.display.name;
            this.ordinalPosition.text = user.OrdinalPosition;
            this.portrait.sprite = this.pvp.GetPVPPortrait(user);

            if (isEnrolled)
            {
                string levelText = translationService.GetTranslationForKey(this.levelLocalizationKey);
                this.progressText.text = string.Format(levelText, GlobalState.User.maxLevel);

                this.userName.text = translationService.GetTranslationForKey(this.youLocalizationKey);

                this.arrow.gameObject.SetActive(false);
            }
            else
            {
                // A negative difference means this user is behind: the arrow gets behindColor and
                // is turned 180 degrees about its local Z axis. Zero and positive differences are
                // treated as ahead.
                if (user.ProgressDifference < 0)
                {
                    this.arrow.color = this.behindColor;
                    this.arrow.transform.Rotate(0, 0, 180, Space.Self);
                }
                else
                {
                    this.arrow.color = this.aheadColor;
                    this.arrow.transform.Rotate(0, 0, 0, Space.Self);
                }

                this.arrow.gameObject.SetActive(true);

                string progressText = translationService.GetTranslationForKey(this.levelsLocalizationKey);
                // The arrow carries the sign, so the text shows only the magnitude; a difference
                // of -3 is written with 3.
                this.progressText.text = string.Format(progressText, System.Math.Abs(user.ProgressDifference));
            }

            this.SetRewards(userRewards);
        }

        private void SetRewards(Dictionary<int, FinalRewardInfo> userRewards)
        {
            Dictionary<string, Sprite> rewardIconBindings = this.rewardIcons.ToDictionary(rewardIcon => rewardIcon.reward, rewardIcon => rewardIcon.icon);

            FinalRewardInfo rewardInfo = null;
            // The Count check gates the lookup by key currentPosition. With three entries, rows 0
            // to 2 look up a reward and row 3 gets none.
            if (userRewards.Count > currentPosition)
            {
                rewardInfo = userRewards[this.currentPosition];
            }

            if (rewardInfo != null)
            {
                PVPRewardEntryNew rewardEntry = this.gameObject.GetComponentInChildren<PVPRewardEntryNew>();
                rewardEntry.Initialize(rewardInfo, rewardIconBindings);
            }
        }
    }
}
