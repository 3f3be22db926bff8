/*
 * Fills one reward tile from a RewardInfo and can fade it. For unlimited lives, the amount is read
 * as seconds and shown as hours and minutes in the centered text; any other reward shows its raw
 * amount in the normal text. IsUnlimitedLives switches which of the two texts is active. In both
 * cases the icon sprite is loaded by the reward name plus ITEM_POSTFIX. Fade sets the alpha of
 * both texts, the background and the icon.
 */
using Rewards.Model;
using UnityEngine;
using UnityEngine.UI;

namespace DailyLogin.UI
{
    public class DailyLoginReward : MonoBehaviour
    {
        public const string ITEM_POSTFIX = "_icon";

        [SerializeField] Text quantityText;
        [SerializeField] Text quantityCenteredText;
        [SerializeField] Image rewardIcon;
        [SerializeField] Image background;

        public void SetUp(RewardInfo rewardInfo)
        {
            var assetService = GlobalState.AssetService;

            if(rewardInfo.reward == "unlimited_lives")
            {
                IsUnlimitedLives(true);
                System.TimeSpan t = System.TimeSpan.FromSeconds(System.Convert.ToDouble(rewardInfo.amount));
                // This is the default hours-and-minutes form; for example, 5400 s gives TotalHours
                // 1.5, which becomes "1:30HR".
                string answer = string.Format("{0}:{1:D2}" + "HR",
                                (int)t.TotalHours,
                                t.Minutes);

                // Under one hour only minutes show (1800 -> "30MIN"), and whole hours drop the
                // minutes (7200 -> "2HR"). Whole days count as hours, so 86400 s shows as
                // "24HR".
                if(t.TotalHours < 1)
                {
                     answer = string.Format("{0:D2}"+"MIN",
                                t.Minutes);
                }
                else if(t.Minutes <= 0)
                {
                    answer = string.Format("{0}"+"HR",
                                (int)t.TotalHours);
                }
                quantityCenteredText.text = answer;
            }
            else
            {
                IsUnlimitedLives(false);
                quantityText.text = rewardInfo.amount.ToString();
            }
            // The asset name is the reward name followed by ITEM_POSTFIX, for example
            // "unlimited_lives_icon".
            rewardIcon.sprite = assetService.LoadAsset<Sprite>(rewardInfo.reward + ITEM_POSTFIX);
        }

        private void IsUnlimitedLives(bool isUnlimitedLives)
        {
            quantityText.gameObject.SetActive(!isUnlimitedLives);
            quantityCenteredText.gameObject.SetActive(isUnlimitedLives);
        }

        public void Fade(float alpha)
        {
            // One Color variable is reused for all four graphics; because Color is a struct, each
            // color must be read, changed and assigned back.
            var quantityTextColor = quantityText.color;
            quantityTextColor.a = alpha;
            quantityText.color = quantityTextColor;
            quantityTextColor = quantityCenteredText.color;
            quantityTextColor.a = alpha;
            quantityCenteredText.color = quantityTextColor;
            quantityTextColor = background.color;
            quantityTextColor.a = alpha;
            background.color = quantityTextColor;
            quantityTextColor = rewardIcon.color;
            quantityTextColor.a = alpha;
            rewardIcon.color = quantityTextColor;
        }
    }
}
