/*
 * Lets the player pick Facebook friends to send lives to, ask lives from, or invite if they are
 * not yet playing. Setup picks the mode from the popup type and wires SendRequests to the
 * affirmative button. Start then fills the game-friend list, and the invitable list is built only
 * the first time ToggleMode switches to it. The two entry lists share one select-all checkmark;
 * selection, toggling and sending act on whichever list gameFriendsActive points at. Each friend
 * is listed only if a gift or a request may currently be sent to them.
 */
using System.Collections.Generic;
using System.Linq;
using Social;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Social.Inbox;
using Localization;
using Analytics;
using Analytics.Events;
using Service;

namespace UI.Popup
{
    public class AskSendLivesSelectorPopup : Popup
    {
        [SerializeField]
        private MultiLocalizedText headerText;

        [SerializeField]
        private MultiLocalizedText buttonText;

        [SerializeField]
        private GameObject gameFriendAnchor;

        [SerializeField]
        private GameObject invitableFriendAnchor;

        [SerializeField]
        private GameObject friendEntryPrefab;

        [SerializeField]
        private GameObject gameFriendsToggle;

        [SerializeField]
        private GameObject allFriendsToggle;

        [SerializeField]
        private Image selectAllFriendsCheckmark;

        /// <summary>
        /// Filled in Start from the friends service; holds only entries that passed the send or
        /// request filter.
        /// </summary>
        private List<FriendSelectorEntry> allGameFriends = new List<FriendSelectorEntry>();

        /// <summary>
        /// Stays null until ToggleMode(false) first runs. Since gameFriendsActive only turns false
        /// inside ToggleMode after this list is created, the active list is never null.
        /// </summary>
        private List<FriendSelectorEntry> allInvitableFriends;

        /// <summary>
        /// Chooses the list that selection and sending use, and which of the two list areas is
        /// shown.
        /// </summary>
        private bool gameFriendsActive = true;

        /// <summary>
        /// True for the SendHearts type; it also decides the filter in CreateFriendList,
        /// CanSendGift versus CanSendRequest.
        /// </summary>
        private bool isSendPopup = true;

        /// <summary>
        /// Key indices into the MultiLocalizedText header and button, chosen per popup type in
        /// Setup.
        /// </summary>
        private const int MULTI_TEXT_SEND = 0;
        private const int MULTI_TEXT_INVITE = 1;
        private const int MULTI_TEXT_ASK = 2;

        private const string SEND_HEART_MESSAGE = "popup_inbox_heartreceived";
        private const string POPUP_INVITE_INVITE = "popup_invite_invite";

        private const string OG_INVITE_KEY = "FACEBOOK_APP_ID_PLACEHOLDER";

        public void Start()
        {
            // Runs after Setup, so isSendPopup is already set when the game-friend entries are
            // filtered.
            FBFriendService FriendService = GlobalState.Instance.Services.Get<FBFriendService>();
            CreateFriendList(gameFriendAnchor.transform, FriendService.Friends, true);
        }

        public override void Setup(PopupConfig genericConfig)
        {
            base.Setup(genericConfig);
            // Set before ToggleMode below, so an invitable list built during Setup is filtered by
            // CanSendRequest.
            isSendPopup = (genericConfig.Type == PopupType.SendHearts);

            // The affirmative button sends to the selected friends and then closes the popup.
            AddAction(ref genericConfig.affirmativeActions, SendRequests);

            if (genericConfig.Type == PopupType.SendHearts)
            {
                headerText.SetTargetKeyIndex(MULTI_TEXT_SEND);
                buttonText.SetTargetKeyIndex(MULTI_TEXT_SEND);
            }
            else
            {
                if (genericConfig.Type == PopupType.InviteFriends)
                {
                    headerText.SetTargetKeyIndex(MULTI_TEXT_INVITE);
                    buttonText.SetTargetKeyIndex(MULTI_TEXT_INVITE);
                    // Invite mode builds and shows the invitable list right away and leaves only
                    // the all-friends toggle visible.
                    ToggleMode(false);
                    gameFriendsToggle.GetComponent<Toggle>().isOn = false;
                    allFriendsToggle.GetComponent<Toggle>().isOn = true;
                    gameFriendsToggle.SetActive(false);
                    allFriendsToggle.SetActive(true);
                }
                else
                {
                    // Every type other than SendHearts and InviteFriends is treated as asking
                    // friends for lives.
                    headerText.SetTargetKeyIndex(MULTI_TEXT_ASK);
                    buttonText.SetTargetKeyIndex(MULTI_TEXT_ASK);
                }
            }

            // Selects the entries of the active list built so far; Start runs after Setup, builds
            // the game friends and clears the selection, so every list opens unselected.
            EnableOrDisableAll(true);
        }

        public void ToggleMode(bool gameFriendsActive)
        {
            // Lazy build: the invitable list is created once, on the first switch to it, and
            // reused after that.
            if (!gameFriendsActive && allInvitableFriends == null)
            {
                allInvitableFriends = new List<FriendSelectorEntry>();
                FBFriendService FriendService = GlobalState.Instance.Services.Get<FBFriendService>();
                CreateFriendList(invitableFriendAnchor.transform, FriendService.InvitableFriends, false);
            }

            // Shows the parent container of the chosen anchor and hides the other one.
            gameFriendAnchor.transform.parent.gameObject.SetActive(gameFriendsActive);
            invitableFriendAnchor.transform.parent.gameObject.SetActive(!gameFriendsActive);

            this.gameFriendsActive = gameFriendsActive;

            // Each switch starts the newly shown list with nothing selected.
            EnableOrDisableAll(false);
        }

        public void PressSelectAll()
        {
            // The checkmark doubles as the select-all state: pressing flips it and applies the new
            // value to every entry of the active list.
            EnableOrDisableAll(!selectAllFriendsCheckmark.enabled);
        }

        public void SendRequests()
        {
            FBService FriendService = GlobalState.Instance.Services.Get<FBService>();
            // Without the friend-list permission nothing is sent; a login with read permissions is
            // started instead.
            if (FriendService.CheckPermission(FBPermission.FriendList))
            {
                List<FriendSelectorEntry> selectors = ((!this.gameFriendsActive) ? this.allInvitableFriends : this.allGameFriends);
                // Collects the IDs of entries whose toggle is on, e.g. three entries with the
                // first and third ticked give two IDs.
                string[] FriendIDsToRequestFrom = (from f in selectors
                    where f.ToggleSelector.isOn
                    select f.FriendID).ToArray<string>();

                // Game friends get lives sent or requested through the inbox helper; invitable
                // friends get an app invite.
                if (gameFriendsActive)
                {
                    if (isSendPopup)
                    {
                        InboxHelper.SendLives(FriendIDsToRequestFrom, null);
                    }
                    else
                    {
                        InboxHelper.RequestLives(FriendIDsToRequestFrom, null);
                    }
                }
                else
                {
                    string inviteMessage = GlobalState.TranslationService.GetTranslationForKey(SEND_HEART_MESSAGE);
                    // The translated text takes the user's name as its {0} argument.
                    inviteMessage = string.Format(inviteMessage, FriendService.UserName);
                    AppRequestHelper.SendInviteAppRequest(
                        message: inviteMessage,
                        ids: FriendIDsToRequestFrom,
                        callback: (result) => {
                            EventService eventService = GlobalState.EventService;
                            foreach (string FriendID in FriendIDsToRequestFrom) {
                                eventService.Dispatch<SocialInviteEvent>(new SocialInviteEvent(FriendID, result.RequestID));
                            }
                        }
                    );
                }
            }
            else
            {
                FriendService.LoginWithReadPermissions(null);
            }
            
            // Reached on every path, whether or not anything was sent.
            Close();
        }

        private void CreateFriendList(Transform anchor, Dictionary<string, FriendData> friendList, bool isGameFriends)
        {
            State.Social social = GlobalState.User.social;
            foreach (KeyValuePair<string, FriendData> friendData in friendList)
            {
                // Keeps only friends the social state allows: a gift in send mode, a request
                // otherwise.
                if ( (isSendPopup && social.CanSendGift(friendData.Value.ID)) || (!isSendPopup && social.CanSendRequest(friendData.Value.ID) ) )
                {
                    // Parented to the anchor with worldPositionStays false, so the entry keeps its
                    // prefab's local layout inside the list.
                    GameObject friendEntryAsGameObject = Instantiate(friendEntryPrefab, anchor, false);
                    FriendSelectorEntry selectorEntry = friendEntryAsGameObject.GetComponent<FriendSelectorEntry>();

                    selectorEntry.Setup(friendData.Value);
                    (isGameFriends ? allGameFriends : allInvitableFriends).Add(selectorEntry);
                }
            }
            // Clears the selection of whichever list is active, not necessarily the one just
            // built.
            EnableOrDisableAll(false);
        }

        private void EnableOrDisableAll(bool enabled)
        {
            // Acts on the active list only; the hidden list keeps its own toggle states.
            List<FriendSelectorEntry> list = ((!this.gameFriendsActive) ? this.allInvitableFriends : this.allGameFriends);
            foreach (FriendSelectorEntry current in list)
            {
                current.ToggleSelector.isOn = enabled;
            }
            // The checkmark mirrors the last bulk value, so PressSelectAll can read it back.
            this.selectAllFriendsCheckmark.enabled = enabled;
        }

        /// <summary>
        /// Sends a Facebook app request with the app_non_users filter, so it only offers people who
        /// do not use the app. The title and body come from translations, the result is ignored,
        /// and the popup closes right away.
        /// </summary>
        public void AskSendInvitableFriends()
        {
            string titleText = GlobalState.TranslationService.GetTranslationForKey(POPUP_INVITE_INVITE);
            string bodyText = SetUserNameInMessage(SEND_HEART_MESSAGE);
            List<object> list = new List<object>
            {
                "app_non_users"
            };
            
            FB.AppRequest(bodyText, null, list, null, null, null, titleText, delegate(IAppRequestResult result)
            {
            });
            Close();
        }

        /// <summary>
        /// Looks up a translation and formats it with the Facebook user name as argument {0}.
        /// </summary>
        private static string SetUserNameInMessage(string messageKey)
        {
            string translationForKey = GlobalState.TranslationService.GetTranslationForKey(messageKey);
            FBService service = GlobalState.Instance.Services.Get<FBService>();

            return string.Format(translationForKey, service.UserName);
        }
    }
}
