/*
 * Config for the Facebook connect popup with normal priority; it also carries a callback that
 * receives a bool and is handed to the Facebook login.
 */
using System;

namespace UI.Popup
{
    public class FBConnectConfig : PopupConfig
    {
        public Action<bool> callback;
    
        public FBConnectConfig(Action<bool> callback)
        {
            this.Type = PopupType.FBConnect;
            this.Priority = PopupPriority.Normal;
            this.callback = callback;
        }
    }
}
