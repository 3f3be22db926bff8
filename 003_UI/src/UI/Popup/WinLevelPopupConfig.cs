/*
 * Data for the win-level popup: stars, score, top score and level, registered as the WinLevel
 * type's default config.
 */
using DeviceOrientation;
using static GameConfig;
using State;
using Store;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Service;
using Analytics.Events;

namespace UI.Popup
{
    [DefaultPopupType(PopupType.WinLevel)]
    public class WinLevelPopupConfig : PopupConfig
    {
        public long stars;
        public long score;
        public long topScore;
        public int level;
    }
}
