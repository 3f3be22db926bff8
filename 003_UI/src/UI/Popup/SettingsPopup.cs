/*
 * Settings popup and its config. The config formats the client ID, app version and social ID
 * strings when it is built. Setup copies them to labels, binds the music, sound-effect and
 * notification toggles to user settings, and shows either the Facebook connect or the disconnect
 * button. When Google Play Games is missing or disabled, it moves the help and support buttons
 * into the freed slots. Connect and disconnect pass SetConnectEnabled as their callback so the
 * buttons follow the result. Opening help closes this popup first and queues the help popup from
 * its close action.
 */
using System;
using System.Collections.Generic;
using gs;
using Helpshift;
using UnityEngine;
using UnityEngine.UI;
using Service;
using Util;

namespace UI.Popup
{
    [DefaultPopupType(PopupType.Settings)]
    public class SettingsPopupConfig : PopupConfig
    {
        public string userID;
        public string appVersion;
        public string socialID;

        /// <summary>
        /// Each string is a fixed label followed by the value; for example the version becomes "v"
        /// plus Application.version.
        /// </summary>
        public SettingsPopupConfig()
        {
            userID = string.Format("{0}{1}", "ID: ", gs.GS.Api.ClientId);
            appVersion = string.Format("{0}{1}", "v", Application.version);
            socialID = string.Format("{0}{1}", "SocialID: ", gs.GS.Api.SocialId);
        }
    }

    public class SettingsPopup : Popup
    {
        [SerializeField] private Text bannerText;
        [SerializeField] private Text appVersionText;
        [SerializeField] private Text userIDText;
        [SerializeField] private Text socialIDText;
        [SerializeField] private Toggle musicToggle;
        [SerializeField] private Toggle sfxToggle;
        [SerializeField] private Toggle notificationsToggle;
        [SerializeField] private Button fbConnectButton;
        [SerializeField] private Button fbDisconnectButton;
        [SerializeField] private Button googlePlayConnect;
        [SerializeField] private Button googlePlayDisconnect;
        [SerializeField] private Button googlePlayAchievements;
        [SerializeField] private Button helpButton;
        [SerializeField] private Button supportButton;
        [SerializeField] private ShowCSWebView showCSWebView;

        public override void Setup(PopupConfig genericConfig)
        {
            base.Setup(genericConfig);

            // Setup expects a SettingsPopupConfig; any other type makes config null and the next
            // line throws.
            var config = genericConfig as SettingsPopupConfig;

            bannerText.text = config.title;
            // appVersion guards all three ID labels; when it is null they keep their current text.
            if (config.appVersion != null)
            {
                appVersionText.text = config.appVersion;
                userIDText.text = config.userID;
                socialIDText.text = config.socialID;
            }

            // The audio toggles are set at end of frame, while the notifications toggle below is
            // set at once. In both cases isOn is assigned before AddListener, so setting the
            // starting value does not write it back through the listener.
            FrameUtil.AtEndOfFrame(() =>
            {
                musicToggle.isOn = GlobalState.User.settings.musicOn;
                musicToggle.onValueChanged.AddListener(value => { GlobalState.User.settings.musicOn = value; });

                sfxToggle.isOn = GlobalState.User.settings.sfxOn;
                sfxToggle.onValueChanged.AddListener(value => { GlobalState.User.settings.sfxOn = value; });
            });

            notificationsToggle.isOn = GlobalState.User.notifications.enabled;
            notificationsToggle.onValueChanged.AddListener(
                    value => { GlobalState.User.notifications.enabled = value; }
            );

            SetConnectEnabled(GlobalState.Instance.Services.Get<FBService>().LoggedIn);

            GooglePlayGameServices googlePlayGameServices =
                    GlobalState.Instance.Services.Get<GooglePlayGameServices>();

            // Without Google Play Games its connect slot is unused: support moves to help's
            // position, and help moves to the Google Play connect button's position.
            if (googlePlayGameServices == null || !googlePlayGameServices.Enabled)
            {
                RectTransform helpRect = helpButton.GetComponent<RectTransform>();
                RectTransform supportRect = supportButton.GetComponent<RectTransform>();

                // Support must take help's old position before help moves, or both would end up at
                // the connect slot.
                supportRect.anchoredPosition = helpRect.anchoredPosition;
                helpRect.anchoredPosition = googlePlayConnect.GetComponent<RectTransform>().anchoredPosition;
            }
        }

        public void PressConnect()
        {
            // global:: is needed because inside UI.Popup the name Social would resolve to the
            // UI.Social namespace first.
            global::Social.FBHelper.TestConnectionAndLogin(gameObject, SetConnectEnabled);
        }

        public void PressDisconnect()
        {
            GlobalState.Instance.Services.Get<FBService>().LogOut(SetConnectEnabled);
        }

        public void LaunchGoogleAchievements()
        {
            GlobalState.Instance.Services.Get<GooglePlayGameServices>().DisplayAchievements();
        }

        /// <summary>
        /// Shows exactly one of the two Facebook buttons, connect when logged out and disconnect
        /// when logged in.
        /// </summary>
        private void SetConnectEnabled(bool isConnected)
        {
            // The login or logout callback can arrive after the popup is destroyed; Unity's
            // overloaded == makes a destroyed component equal null, so the buttons are left alone
            // then.
            if (this != null)
            {
                fbConnectButton.gameObject.SetActive(!isConnected);
                fbDisconnectButton.gameObject.SetActive(isConnected);
            }
        }

        public void OpenHelp()
        {
            // Ignored while popup input is blocked. The new list replaces any earlier close
            // actions, so OpenHelpPopup runs once this popup has closed.
            if (!GlobalState.Blockade.PopupInputBlocked)
            {
                genericConfig.closeActions = new List<Action> { OpenHelpPopup };
                Close();
            }
        }

        private void OpenHelpPopup()
        {
            PopupHelper.Enqueue(PopupType.Help);
        }

        public void OnSupport()
        {
            GlobalState.HelpshiftService.ShowFaqs();
        }
    }
}
