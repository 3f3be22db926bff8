/*
 * Info popup that formats its description with the bank's minCoins and shows the 3-star coin
 * reward for normal and hard levels from the piggy bank config.
 */
using System.Linq;
using static GameConfig;
using Localization;
using UI.Popup;
using UnityEngine;
using Util;

namespace PiggyBank.UI
{
    public sealed class PiggyBankInfoPopup : Popup
    {
        [SerializeField] private LocalizedText descriptionText;
        [SerializeField] private LocalizedText v1NormalRewardCoins;
        [SerializeField] private LocalizedText v1HardRewardCoins;
        
        private PiggyBankThreshold piggyBankThreshold;
        
        public override void Setup(PopupConfig config)
        {
            piggyBankThreshold = GlobalState.User.bank.GetBankThreshold();
            descriptionText.ReformatText(piggyBankThreshold.minCoins);

            var piggyBankConfig = SingletonBehaviour<GlobalState>.Instance.Config.liveEvent.piggyBankConfig;
            // LINQ First throws InvalidOperationException if a list has no entry with 3 stars, so
            // each coin list needs one.
            v1NormalRewardCoins.text = piggyBankConfig.normalLevelsCoins.First(x => x.stars == 3).coins.ToString();
            v1HardRewardCoins.text = piggyBankConfig.hardLevelsCoins.First(x => x.stars == 3).coins.ToString();

            base.Setup(config);
        }
    }
}
