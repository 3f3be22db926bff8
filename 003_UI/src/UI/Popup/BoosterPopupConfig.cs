/*
 * Config carrying a booster definition and a level ID for booster popups.
 */
using UnityEngine;

namespace UI.Popup
{
    public class BoosterPopupConfig : GenericPopupConfig
    {
        public Model.Boosters.BoosterDefinition booster;

        public int levelID;
    }
}
