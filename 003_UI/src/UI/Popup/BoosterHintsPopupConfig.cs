/*
 * Config carrying the booster definition and the hint target for BoosterHintsPopup.
 */
using UnityEngine;

namespace UI.Popup
{
    public class BoosterHintsPopupConfig : GenericPopupConfig
    {
        public Model.Boosters.BoosterDefinition booster;

        public BoosterHintConfig highlightedBooster;
    }
}
