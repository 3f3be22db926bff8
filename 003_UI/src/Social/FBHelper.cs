/*
 * Starts the Facebook connect flow from UI buttons. A static flag stops re-entry while a network
 * test runs, and input is blocked first. On success a social click event names the scene and
 * button path and the connect popup is queued in front with the optional callback; on error a
 * no-connection popup is queued instead. VerifyLogin skips all of this and answers true when the
 * FBService already reports a login.
 */
using System;
using UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;
using Util;
using Service;
using Analytics.Events;
using Registry;

namespace Social
{
    public static class FBHelper
    {
        /// <summary>
        /// Set while a connection test is pending and cleared only inside its callback, so taps
        /// until then are dropped and their callbacks are never called.
        /// </summary>
        private static bool blockade = false;

        public static void TestConnectionAndLogin(GameObject callingObject,
                Action<bool> callback = null)
        {
            if (!blockade)
            {
                blockade = true;

                GlobalState.EventService.Dispatch(new BlockadeEvent.InputBlocked());
                NetworkUtil.TestConnection(error =>
                {
                    if (string.IsNullOrEmpty(error))
                    {
                        var sceneName = SceneManager.GetActiveScene().name;
                        // A null caller gives an empty ID, so a scene named Map yields the path
                        // "Map/".
                        var buttonID = callingObject != null ? callingObject.PathName() : string.Empty;
                        var buttonPath = string.Format("{0}/{1}", sceneName, buttonID);
                        GlobalState.EventService.Dispatch(new SocialClickEvent(buttonPath));

                        GlobalState.PopupService.EnqueueInFront(new FBConnectConfig(callback));
                    }
                    else
                    {
                        GlobalState.PopupService.EnqueueInFront(new NoConnectionPopupConfig());
                    }

                    // Cleared after either popup is queued, so a later tap can start a new test.
                    blockade = false;
                });
            }
        }

        public static void VerifyLogin(GameObject callingObject, Action<bool> callback)
        {
            if (GlobalState.Instance.Services.Get<FBService>().LoggedIn)
            {
                callback(true);
            }
            else
            {
                TestConnectionAndLogin(callingObject, callback);
            }
        }
    }
}
