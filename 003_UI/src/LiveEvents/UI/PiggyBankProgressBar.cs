/*
 * Progress bar for the piggy bank event: it labels the bar with the bank's maxCoins and fills it
 * by progress over target, with a particle marker at the fill point while progress is below
 * minCoins.
 */
using static GameConfig;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace LiveEvents.UI
{
    public class PiggyBankProgressBar : LiveEventProgressBar
    {
        [SerializeField] private Text coinText;

        private PiggyBankThreshold piggyBankThreshold;

        public override void Setup(LiveEvent currentEvent)
        {
            // ShowProgress reads piggyBankThreshold, so it is assigned before base.Setup runs.
            piggyBankThreshold = GlobalState.User.bank.GetBankThreshold();

            coinText.text = piggyBankThreshold.maxCoins.ToString();
            base.Setup(currentEvent);
        }

        protected override void ShowProgress()
        {
            // The float casts avoid integer division. With Progress 50, Target 200 and maxBarFill
            // 0.8, the fill is 0.25 * 0.8 = 0.2.
            base.progressBar.fillAmount =  (float)currentEvent.Progress / (float)currentEvent.Target * base.maxBarFill;
            // The particles are placed only below minCoins. At or above it this method leaves them
            // as they were.
            if (currentEvent.Progress < piggyBankThreshold.minCoins)
            {
                fillParticles.gameObject.SetActive(true);
                fillParticles.transform.localPosition = new Vector2(GetProgressX(currentEvent.Progress), 0);
            }
        }
    }
}
