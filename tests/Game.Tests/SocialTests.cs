/*
 * Tests for Facebook friends, the gs mailbox, the lives request and gift rules, invites, friend
 * markers on the map and the level leaderboard. Each test first calls StartWithAccount, which
 * writes the server's starting state, the device's gs client id and the Facebook account into the
 * persistent data folder, then waits for gs to initialise and usually for login. Popups and their
 * entry prefabs are then assembled on plain objects, with serialized fields set by name through
 * TestEngine.SetField. The tests then call the same methods the UI buttons would and check the
 * server's inbox, the local InboxService, FB.SentRequests, the player's purchasables or the built
 * UI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Localization;
using Newtonsoft.Json;
using Service;
using Social;
using UI.Mailbox;
using UI.Map;
using UI.Popup;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public sealed class SocialTests
    {
        /// <summary>
        /// The device's Facebook account: three friends who play (two got to level 5, two scored on level 1)
        /// and two who could be invited.
        /// </summary>
        private static readonly object Account = new
        {
            id = "me-1",
            name = "Me",
            friends = new object[]
            {
                new { id = "friend-1", name = "Ann", maxLevel = 5, scores = new Dictionary<string, long> { { "1", 300 } } },
                new { id = "friend-2", name = "Bob", maxLevel = 5, scores = new Dictionary<string, long> { { "1", 100 } } },
                new { id = "friend-3", name = "Cat", maxLevel = 2 }
            },
            invitable = new object[] { new { id = "inv-1", name = "Dan" }, new { id = "inv-2", name = "Eve" } }
        };

        /// <summary>
        /// Starts the game with the gs server's seed and the device's Facebook account, then logs in to Facebook
        /// (gs files the player under that account a frame later) unless told not to.
        /// </summary>
        internal static void StartWithAccount(object server, bool login = true)
        {
            // The engine must be started before the files are written, and FB.Init must run after
            // the account file exists.
            TestEngine.Start();
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, "gs-server.json"), JsonConvert.SerializeObject(server));
            // The device's gs client id, saved by an earlier run.
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, "gs-state.json"), JsonConvert.SerializeObject(new { clientId = "device-1" }));
            File.WriteAllText(Path.Combine(Player.PersistentDataPath, "fb-user.json"), JsonConvert.SerializeObject(Account));
            // The SDK read the account when the game started, before the test wrote it.
            FB.Init(null);
            bool ready = false;
            // The handler goes on the Persistent event service. Up to 600 frames are allowed for
            // gs to initialise.
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() => ready = true);
            Assert.True(Player.RunUntil(() => ready, 600));
            // Tests that play without Facebook stop here, with gs initialised but no Facebook
            // login.
            if (!login)
            {
                return;
            }
            bool linked = false;
            GlobalState.EventService.Persistent.AddEventHandler<FinishUserStateChangeEvent>(() => linked = true);
            // Logs in and waits up to 60 frames for the user-state change that follows.
            GlobalState.Instance.Services.Get<FBService>().LoginWithReadPermissions();
            Assert.True(Player.RunUntil(() => linked, 60));
        }

        private static object Mail(string id, string fromId, string type, long timestamp)
        {
            // A server message from fromId to the account's own id "me-1", carrying one heart as
            // its data. The subject is built from the type and the sender.
            return new { id, to = "me-1", fromId, type, subject = type + " from " + fromId, timestamp, data = new { type = "hearts", quantity = 1 } };
        }

        private static List<IDictionary<string, object>> ServerMail(string to, string type)
        {
            // The server-side inbox entries addressed to "to" with the given type. Cast throws if
            // any entry is not a dictionary, so every entry on the server has to be one.
            return gs.GS.Api.Server.Inbox.Cast<IDictionary<string, object>>()
                .Where(m => (string)m["to"] == to && (string)m["type"] == type).ToList();
        }

        private static GameObject Child(GameObject parent, string name)
        {
            // Passing false to SetParent keeps the child's local values instead of its world
            // position.
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        /// <summary>
        /// What the friend selector popup's prefab holds (header, button, the two friend lists with their tabs,
        /// the select-all mark) and its friend entry prefab (picture, name, toggle).
        /// </summary>
        private static void GiveSelectorPopup(PopupType type)
        {
            // Registers the selector popup's prefab for this popup type. Each serialized field is
            // then filled with a child made for it; the field names are those of the popup's own
            // fields.
            var popup = TestEngine.GivePopupPrefab<AskSendLivesSelectorPopup>(type);
            var root = popup.gameObject;
            TestEngine.SetField(popup, "headerText", Child<MultiLocalizedText>(root, "Header"));
            TestEngine.SetField(popup, "buttonText", Child<MultiLocalizedText>(root, "ButtonText"));
            TestEngine.SetField(popup, "gameFriendAnchor", Child(Child(root, "GameFriends"), "List"));
            TestEngine.SetField(popup, "invitableFriendAnchor", Child(Child(root, "AllFriends"), "List"));
            TestEngine.SetField(popup, "gameFriendsToggle", Child<Toggle>(root, "GameTab").gameObject);
            TestEngine.SetField(popup, "allFriendsToggle", Child<Toggle>(root, "AllTab").gameObject);
            TestEngine.SetField(popup, "selectAllFriendsCheckmark", Child<Image>(root, "SelectAll"));
            // The entry prefab is loaded from Resources and has its component added at run time.
            // The popup later builds its friend entries from it.
            var entryPrefab = Resources.Load<GameObject>("TestPrefabs/FriendSelectorEntry");
            var entry = entryPrefab.AddComponent<FriendSelectorEntry>();
            TestEngine.SetField(entry, "profilePicture", Child<Image>(entryPrefab, "Picture"));
            TestEngine.SetField(entry, "nameText", Child<Text>(entryPrefab, "Name"));
            TestEngine.SetField(entry, "toggleSelector", Child<Toggle>(entryPrefab, "Toggle"));
            TestEngine.SetField(popup, "friendEntryPrefab", entryPrefab);
        }

        private static T ShownPopup<T>(PopupType type) where T : Popup
        {
            var popups = GlobalState.PopupService;
            // Waits up to 200 frames until the current popup has the wanted type and popup input
            // is no longer blocked. One more frame then passes before the popup is cast; the cast
            // throws if the popup's class is not T.
            Assert.True(Player.RunUntil(() => popups.CurrentPopup != null && popups.CurrentPopup.Config.Type == type
                && !GlobalState.Blockade.PopupInputBlocked, 200));
            Player.Run(1);
            return (T)popups.CurrentPopup;
        }

        /// <summary>
        /// The map holds the mail button and its new-mail badge (whose start reads the inbox); the button opens
        /// the mail popup, whose prefab holds the popup and the MailBox with the list and the entry prefab (sender,
        /// text, picture, icon and the accept button's two labels).
        /// </summary>
        private static MailBox OpenMailbox(out GameObject badge)
        {
            var button = new GameObject("MailButton");
            badge = Child(button, "NewMail");
            // The badge is what CheckNotification turns on or off. The frame that follows lets its
            // start read the inbox before the mailbox opens.
            TestEngine.SetField(button.AddComponent<CheckNotification>(), "notification", badge);
            Player.Run(1);

            // The mail popup's prefab is a plain Popup with the MailBox as a child, so the box is
            // looked up in the popup's children.
            var popup = TestEngine.GivePopupPrefab<Popup>(PopupType.Mail);
            var box = Child<MailBox>(popup.gameObject, "MailBox");
            var entryPrefab = Resources.Load<GameObject>("TestPrefabs/MailBoxMessageEntry");
            var entry = entryPrefab.AddComponent<MailBoxMessageEntry>();
            TestEngine.SetField(entry, "senderName", Child<Text>(entryPrefab, "Sender"));
            TestEngine.SetField(entry, "messageText", Child<Text>(entryPrefab, "Message"));
            TestEngine.SetField(entry, "profilePic", Child<Image>(entryPrefab, "Picture"));
            TestEngine.SetField(entry, "iconImage", Child<Image>(entryPrefab, "Icon"));
            TestEngine.SetField(entry, "acceptButtonObjects", new[] { Child<Text>(entryPrefab, "Accept").gameObject, Child<Text>(entryPrefab, "AcceptLabel").gameObject });
            TestEngine.SetField(box, "messageViewPrefab", entryPrefab);
            TestEngine.SetField(box, "messagesViewTransform", Child(box.gameObject, "List").transform);

            // Opens the mail popup through the button, as a tap would.
            button.AddComponent<MailBoxButton>().ShowMail();
            return ShownPopup<Popup>(PopupType.Mail).GetComponentInChildren<MailBox>();
        }

        [Fact]
        public void AskingFriendsForLivesFromOutOfHeartsPutsARequestInEachInboxOnceADay()
        {
            StartWithAccount(new { });
            TestEngine.GivePopupPrefab<OutOfHeartsPopup>(PopupType.OutOfHearts);
            GiveSelectorPopup(PopupType.AskFriendsForHearts);

            PopupHelper.Enqueue(PopupType.OutOfHearts);
            // The out-of-hearts popup's ask button leads to the friend selector. Selecting all and
            // confirming asks every friend in the account.
            ShownPopup<OutOfHeartsPopup>(PopupType.OutOfHearts).PressAskSendButton(true);
            var ask = ShownPopup<AskSendLivesSelectorPopup>(PopupType.AskFriendsForHearts);
            ask.PressSelectAll();
            ask.Affirmative();
            Player.Run(2);

            foreach (string friend in new[] { "friend-1", "friend-2", "friend-3" })
            {
                // Single makes each friend's request count exactly one: none or two would fail the
                // test.
                var request = ServerMail(friend, "request").Single();
                Assert.Equal("me-1", request["fromId"]);
            }

            // Friends asked today are not offered again.
            PopupHelper.Enqueue(PopupType.AskFriendsForHearts);
            var again = ShownPopup<AskSendLivesSelectorPopup>(PopupType.AskFriendsForHearts);
            // Passing true to GetComponentsInChildren includes inactive entries too, so even
            // hidden ones would be counted.
            Assert.Empty(again.GetComponentsInChildren<FriendSelectorEntry>(true));
        }

        [Fact]
        public void AcceptingAFriendsRequestsInTheMailboxSendsThemOneLifeADay()
        {
            // Two requests from the same friend, so the once-a-day rule can be checked when the
            // second is accepted.
            StartWithAccount(new { inbox = new[] { Mail("r1", "friend-1", "request", 1), Mail("r2", "friend-1", "request", 2) } });
            GameObject badge;
            var entries = OpenMailbox(out badge).GetComponentsInChildren<MailBoxMessageEntry>();
            Assert.True(badge.activeSelf);
            Assert.Equal(2, entries.Length);
            // The sender's name is looked up from the Facebook friends (friend-1 is Ann). The
            // accept label reads as "send" because the message is a request.
            Assert.Equal("Ann", entries[0].transform.Find("Sender").GetComponent<Text>().text);
            Assert.Equal(GlobalState.TranslationService.GetTranslationForKey("popup_inbox_send"), entries[0].transform.Find("AcceptLabel").GetComponent<Text>().text);

            foreach (var entry in entries)
            {
                entry.ProcessMessage();
            }

            // Processing both requests sends only one gift to friend-1.
            var gift = ServerMail("friend-1", "gift").Single();
            Assert.Equal("me-1", gift["fromId"]);
            // Both requests leave the local inbox, and the badge goes off with them.
            Assert.Empty(GlobalState.InboxService.Messages);
            Assert.False(badge.activeSelf);
        }

        [Fact]
        public void TheMailboxListsTheServersGiftsAndRequestsAndAcceptAllStopsAtFullHearts()
        {
            StartWithAccount(new { inbox = new[] { Mail("g1", "friend-1", "gift", 1), Mail("g2", "friend-2", "gift", 2), Mail("r1", "friend-2", "request", 3) } });
            int maxHearts = GlobalState.Instance.Config.purchasables.maxHearts;
            // One heart short of full, so only one incoming gift can be taken.
            GlobalState.User.purchasables.hearts.quantity = maxHearts - 1;
            GameObject badge;
            var mailbox = OpenMailbox(out badge);
            Assert.Equal(3, mailbox.GetComponentsInChildren<MailBoxMessageEntry>().Length);

            mailbox.AcceptAll();

            // Gift g1 fills the hearts to the maximum, so gift g2 stays in the inbox. The request
            // r1 is still answered with a gift to friend-2, since answering a request does not
            // need hearts.
            Assert.Equal(maxHearts, GlobalState.User.purchasables.hearts.quantity);
            Assert.Equal(new[] { "g2" }, GlobalState.InboxService.Messages.Keys);
            Assert.Single(ServerMail("friend-2", "gift"));
        }

        [Fact]
        public void AtFullHeartsTheMailboxKeepsItsMailAndSaysHeartsAreFull()
        {
            StartWithAccount(new { inbox = new[] { Mail("g1", "friend-1", "gift", 1), Mail("r1", "friend-2", "request", 2) } });
            GlobalState.User.purchasables.hearts.quantity = GlobalState.Instance.Config.purchasables.maxHearts;
            GameObject badge;
            var mailbox = OpenMailbox(out badge);
            var popups = GlobalState.PopupService;
            string heartsFull = GlobalState.TranslationService.GetTranslationForKey("popup_heartsfull_title");
            // Counts the distinct popup configs, queued or showing, whose title is the hearts-full
            // text. CurrentPopup is the mail popup here, so it is not null.
            Func<int> heartsFullPopups = () => popups.Queue.Concat(new[] { popups.CurrentPopup.Config }).Distinct().Count(c => c.title == heartsFull);

            var gift = mailbox.GetComponentsInChildren<MailBoxMessageEntry>().Single(e => e.Message.id == "g1");

            mailbox.AcceptAll();
            // Accepting all adds one hearts-full popup, and accepting the gift by itself adds a
            // second.
            Assert.Equal(1, heartsFullPopups());
            gift.ProcessMessage();
            Assert.Equal(2, heartsFullPopups());

            // With hearts full, nothing is taken: both messages stay, and the request is not
            // answered with a gift.
            Assert.Equal(new[] { "g1", "r1" }, GlobalState.InboxService.Messages.Keys);
            Assert.Empty(ServerMail("friend-2", "gift"));
        }

        [Fact]
        public void AnAdminGiftReachesAPlayerWithoutFacebookAndOpeningItPaysItsCoins()
        {
            // The admin gift is addressed to the gs client id "device-1" written by
            // StartWithAccount, not to a Facebook id.
            var gift = new { id = "a1", to = "device-1", fromId = "admin", type = "adminGift", subject = "Sorry!", timestamp = 1, data = new { subType = "coins", quantity = 50 } };
            // No Facebook login, so only the gs client id identifies the player.
            StartWithAccount(new { inbox = new[] { gift } }, login: false);
            long coins = GlobalState.User.purchasables.coins.quantity;

            GameObject badge;
            var entry = OpenMailbox(out badge).GetComponentsInChildren<MailBoxMessageEntry>().Single();
            // The badge stays off even though the inbox holds the admin gift.
            Assert.False(badge.activeSelf);
            // The sender shown is the configured admin gift name.
            Assert.Equal(GlobalState.Instance.Config.adminGift.name, entry.transform.Find("Sender").GetComponent<Text>().text);
            entry.ProcessMessage();

            // Opening the gift pays its 50 coins and removes it from the server's inbox.
            Assert.Equal(coins + 50, GlobalState.User.purchasables.coins.quantity);
            Assert.Empty(gs.GS.Api.Server.Inbox);
        }

        [Fact]
        public void InvitingFromTheInviteButtonSendsAFacebookRequestToTheChosenFriends()
        {
            StartWithAccount(new { });
            GiveSelectorPopup(PopupType.InviteFriends);
            var invited = new List<string>();
            // Invite analytics events arrive on the persistent event service, one per recipient.
            GlobalState.EventService.Persistent.AddEventHandler<Analytics.Events.SocialInviteEvent>(e => invited.Add(e.recipientID));

            new GameObject("InviteButton").AddComponent<UI.Social.InviteFriendsButton>().PressInviteFriends();
            var invite = ShownPopup<AskSendLivesSelectorPopup>(PopupType.InviteFriends);
            invite.PressSelectAll();
            invite.Affirmative();
            Player.Run(2);

            // Selecting all and confirming sends a single Facebook request whose recipients are
            // the two invitable friends, in the account's order.
            Assert.Equal(new[] { "inv-1", "inv-2" }, FB.SentRequests.Last().Value);
            Assert.Equal(new[] { "inv-1", "inv-2" }, invited);
        }

        [Fact]
        public void FriendsShowOnTheMapNodeOfTheirHighestLevelUntilLogout()
        {
            StartWithAccount(new { });
            // The map node's friend progress prefab holds three portraits, hidden until a friend is placed.
            var progress = Resources.Load<GameObject>("TestPrefabs/FriendProgress");
            // Three portrait images on the friend progress prefab, all hidden until the map node
            // places a friend.
            var portraits = Enumerable.Range(0, 3).Select(i => Child<Image>(progress, "Portrait" + i)).ToArray();
            foreach (var portrait in portraits)
            {
                portrait.gameObject.SetActive(false);
            }
            TestEngine.SetField(progress.AddComponent<MapNodeFriends>(), "portraits", portraits);
            // Each anchor is named after a level. It is kept inactive while its prefab field is
            // set, because Unity defers a component's Awake on an inactive object until the object
            // is activated.
            var nodes = new[] { "2", "5", "6" }.Select(level =>
            {
                var anchor = new GameObject(level, typeof(RectTransform));
                anchor.SetActive(false);
                TestEngine.SetField(anchor.AddComponent<MapNodeAnchorData>(), "friendProgressPrefab", progress);
                anchor.SetActive(true);
                return anchor;
            }).ToArray();
            Player.Run(2);

            // Only active portraits count, because GetComponentsInChildren without true skips
            // inactive objects.
            Func<GameObject, int> shown = node => node.GetComponentsInChildren<Image>().Count(i => i.name.StartsWith("Portrait"));
            // Cat's highest level is 2, and Ann and Bob reached level 5. No friend reached level
            // 6.
            Assert.Equal(new[] { 1, 2, 0 }, nodes.Select(shown));
            Assert.NotNull(nodes[1].GetComponentsInChildren<Image>()[0].sprite);

            // Logging out clears the portraits right away: no frame runs before the assert.
            GlobalState.Instance.Services.Get<FBService>().LogOut();
            Assert.Equal(new[] { 0, 0, 0 }, nodes.Select(shown));
        }

        [Fact]
        public void TheLevelsFriendsLeaderboardRanksFriendsAndThePlayerByScore()
        {
            StartWithAccount(new { });
            // The player's own score on level 1 falls between Ann's 300 and Bob's 100.
            GlobalState.User.levels[1].score = 200;
            // The pre-level popup's leaderboard: connect buttons, the scroll area and the entry prefab
            // (picture, name, place and score).
            var scroller = new GameObject("Leaderboard").AddComponent<LevelLeaderboardScroller>();
            var area = Child(scroller.gameObject, "Scroll");
            TestEngine.SetField(scroller, "largeConnectButton", Child(scroller.gameObject, "Connect"));
            TestEngine.SetField(scroller, "smallConnectButton", Child(scroller.gameObject, "SmallConnect"));
            TestEngine.SetField(scroller, "scrollArea", area.transform);
            var entryPrefab = Resources.Load<GameObject>("TestPrefabs/LeaderboardEntry");
            var entry = entryPrefab.AddComponent<LeaderboardEntry>();
            // Each part is named after its field, so the rows can be read below with
            // transform.Find.
            foreach (string field in new[] { "frame", "numberBubble", "profilePicture" })
            {
                TestEngine.SetField(entry, field, Child<Image>(entryPrefab, field));
            }
            foreach (string field in new[] { "nameText", "placeText", "scoreText" })
            {
                TestEngine.SetField(entry, field, Child<Text>(entryPrefab, field));
            }
            TestEngine.SetField(scroller, "leaderboardEntryPrefab", entryPrefab);

            scroller.Setup(1);

            // Each row reads as place, name and score. Cat has no level 1 score and gets no row.
            // The player's row shows the "you" translation instead of a name.
            var rows = area.GetComponentsInChildren<LeaderboardEntry>().Select(row => string.Join(" ",
                new[] { "placeText", "nameText", "scoreText" }.Select(t => row.transform.Find(t).GetComponent<Text>().text)));
            string you = GlobalState.TranslationService.GetTranslationForKey("leaderboard_entry_you");
            Assert.Equal(new[] { "1 Ann 300", "2 " + you + " 200", "3 Bob 100" }, rows);
        }
    }
}
