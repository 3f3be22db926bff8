/*
 * One leaderboard row whose portrait, position, name and birds-rescued count are set from values
 * given by the populator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DailyChallenge
{
    public class DailyChallengeLeaderboardEntry : MonoBehaviour
    {
        [SerializeField] Text positionLabel;
        [SerializeField] Text nameLabel;
        [SerializeField] Text birdsRescuedLabel;
        [SerializeField] Image portrait;

        public void SetPortrait(Sprite sprite)
        {
            portrait.sprite = sprite;
        }
        public void SetPositionLabel(string text)
        {
            positionLabel.text = text;
        }
        public void SetNameLabel(string text)
        {
            // Names longer than 9 characters are cut to 8 characters plus "..", e.g. "Alexandrina"
            // becomes "Alexandr..", 10 characters in all.
            if(text.Length > 9)
            {
                text = text.Substring(0, 8) + "..";
            }
            nameLabel.text = text;
        }
        public void SetBirdsRescuedLabel(string text)
        {
            birdsRescuedLabel.text = text;
        }
    }
}
