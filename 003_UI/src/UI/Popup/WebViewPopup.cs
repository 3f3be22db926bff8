/*
 * Popup that shows the web page named in its config inside a native web view on the same object.
 * Setup starts the view with empty callbacks and a fixed user agent, sets margins, makes it
 * visible and loads the URL. On tablets, rotation events apply the margins again.
 */
using System;
using DeviceOrientation;
using gs;
using UnityEngine;
using Util;
using Animation;
using Service;

namespace UI.Popup
{
    [RequireComponent(typeof(WebViewObject))]
    public class WebViewPopup : Popup
    {
        private WebViewObject webViewObject;



        public override void Setup(PopupConfig genericConfig)
        {
            base.Setup(genericConfig);

            webViewObject = GetComponent<WebViewObject>();

            // Setup expects a WebViewPopupConfig; any other type makes config null and reading URL
            // throws.
            var config = genericConfig as WebViewPopupConfig;

            string URL = config.URL;

            webViewObject.Init(
                    (msg) =>
                    {
                    },
                    false,
                    "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
                    (msg) =>
                    {
                    },
                    (msg) =>
                    {
                    },
                    true);

            // Only the top margin depends on the GPXL check. The bottom margin is a twelfth of the
            // screen height, for example 160 on a 1920-pixel screen.
            if (GPXL.runningOnGooglePixel)
            {
                webViewObject.SetMargins(0, 205, 0, Screen.height / 12);
            }
            else
            {
                webViewObject.SetMargins(0, 135, 0, Screen.height / 12);
            }


            webViewObject.SetVisibility(true);
            // Spaces are percent-encoded, so "a b" loads as "a%20b"; other characters pass through
            // unchanged.
            webViewObject.LoadURL(URL.Replace(" ", "%20"));
        }

        private void OnEnable()
        {
            // Sends the state-change event for this object and unblocks input each time the popup
            // is enabled.
            AnimatorChangeStateEvent.Dispatch(gameObject);
            UnblockInput();
        }

        private void Start()
        {
            if (DeviceRotationListener.runningOnTablet)
            {
                GlobalState.EventService.AddEventHandler<DeviceRotationEvent>(SetLayoutByOrientation);
            }
        }

        protected override void OnDestroy()
        {
            // Removed on every destroy, even on phones where it was never added.
            GlobalState.EventService.RemoveEventHandler<DeviceRotationEvent>(SetLayoutByOrientation);
            base.OnDestroy();
        }

        private void SetLayoutByOrientation(DeviceRotationEvent rotationEvent)
        {
            // Uses the non-Pixel top margin and recomputes the bottom from the screen height after
            // rotation.
            webViewObject.SetMargins(0, 135, 0, Screen.height / 12);
        }
    }

    [DefaultPopupType(PopupType.WebView)]
    public class WebViewPopupConfig : PopupConfig
    {
        public string URL;
    }
}
