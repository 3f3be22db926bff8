using Localization;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup
{
    /// <summary>
    /// Shown after a won level: the level number, the stars earned, the score and the top score
    /// from its WinLevelPopupConfig.
    /// </summary>
    public class WinLevelPopup : Popup
    {
        [SerializeField] private LocalizedText bannerText;
        [SerializeField] private Text scoreText;
        [SerializeField] private Text topScoreText;
        [SerializeField] private Sprite filledStar;
        [SerializeField] private GameObject[] starPositions;

        public override void Setup(PopupConfig genericConfig)
        {
            base.Setup(genericConfig);
            WinLevelPopupConfig config = (WinLevelPopupConfig)genericConfig;
            this.bannerText.ReformatText(config.level);
            this.scoreText.text = config.score.ToString();
            this.topScoreText.text = config.topScore.ToString();
            for (long i = 0; i < config.stars && i < this.starPositions.Length; i++)
            {
                this.starPositions[i].GetComponent<Image>().sprite = this.filledStar;
            }
        }
    }
}
