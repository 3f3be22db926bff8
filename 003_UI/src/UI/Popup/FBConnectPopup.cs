/*
 * Facebook connect popup that keeps the login callback from its config and starts a
 * read-permission login when Login is called.
 */
using System.Collections.Generic;
using System;
using Social;
using Animation;
using UnityEngine;
using UnityEngine.UI;
using Localization;

namespace UI.Popup
{
    public class FBConnectPopup : Popup
    {
        private Action<bool> loginCallback;

        public override void Setup(PopupConfig genericConfig)
        {
            base.Setup(genericConfig);
        
            FBConnectConfig config = genericConfig as FBConnectConfig;
            // A config of any other type leaves loginCallback unchanged.
            if (config != null)
            {
                this.loginCallback = config.callback;
            }
        }

        public virtual void Login()
        {
            // Drops the first queued FBConnect config, if there is one, so that queued connect
            // popup will not appear later. The loop ends right after the removal, so the queue is
            // never enumerated after it changes.
            foreach (PopupConfig config in GlobalState.PopupService.Queue)
            {
                if (config.Type == PopupType.FBConnect)
                {
                    GlobalState.PopupService.Queue.Remove(config);
                    break;
                }
            }
            GlobalState.Instance.Services.Get<Service.FBService>().LoginWithReadPermissions(this.loginCallback);
        }
    }
}
