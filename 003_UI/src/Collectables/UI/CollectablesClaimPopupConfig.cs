using UI.Popup;

namespace Collectables.UI
{
    /// <summary>
    /// Opens the claim popup of a finished set.
    /// </summary>
    public class CollectablesClaimPopupConfig : PopupConfig
    {
        public SetInfo set;
    }
}
