/*
 * Popup that closes itself after closeDelay (2 by default) once it is set up.
 */
using UnityEngine;

namespace UI.Popup
{
    public class VIPWinPopup : Popup
    {
        [SerializeField] private float closeDelay = 2;

        public override void Setup(PopupConfig config)
        {
            base.Setup(config);

            Util.FrameUtil.AfterDelay(closeDelay, Close);
        }
    }
}
