/*
 * Holds the player's persistent profile: each typed property reads or writes one key in the shared
 * state through GetValue and SetValue, with a per-property default when the key is absent. The
 * SetValue override writes only when the value changes, then calls GS.Api.Update and notifies
 * listeners, and several setters also send the value through GS.Api.SetIdentifier. Initialize
 * builds the child state handlers, publishes the activity average once and subscribes to round-end
 * and social-connect events. A rolling JSON list of daily round counts grows on each round end and
 * feeds that average.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using gs;
using gs.data;
using State;
using Util;
using Analytics.Events;
using Service;
using UI;
using Model;
using gs.data.web;
using LiveEvents.State;

namespace State
{
    public class User : StateHandler, UserStateService, SharedService
    {
        #region Constant Keys
        /// <summary>
        /// These strings are the keys under which values live in the stored state, so renaming one
        /// makes its property read the default and stop seeing earlier data.
        /// </summary>
        private const string HAS_PAID = "hasPaid";
        private const string TOTAL_PURCHASES = "totalPurchases";
        private const string TOTAL_GROSS_REVENUE = "totalGrossRevenue";
        private const string DAYS_SINCE_LAST_BANK_OFFER = "daysSinceLastBankOffer";
        private const string BANK_OFFERS_SHOWN = "bankOffersShown";
        private const string BANK_OFFERS_PURCHASES = "bankOffersPurchases";
        private const string MAX_LEVEL = "maxLevel";
        private const string CURRENT_LEVEL = "currentLevel";
        private const string MAX_WORLD_LEVEL = "maxWorldLevel";
        private const string LAST_LEVEL_LOST = "lastLevelLost";
        private const string MAX_WORLD_LEVEL_TYPE = "maxWorldLevelType";
        private const string ATTEMPT_GOOGLE_PLAY_LOGIN = "attemptGooglePlayLogin";
        private const string HAS_CONNECTED_FACEBOOK = "hasConnectedFacebook";
        private const string HAS_RATED_APP = "hasRated";
        private const string RATED_APP_RETRIES = "ratedAppRetries";
        private const string HAS_INSTALLED = "hasInstalled";
        private const string VIP_TROPHIES = "vipTrophies";
        private const string GLOBAL_LEVELS = "globalLevels";
        private const string HAS_REJECTED_PERMISSIONS = "hasRejectedPermissions";

        private const string ACTIVITY_DATA = "activityData";
        private const string ACTIVITY_DATA_LAST_UPDATED = "activityDataLastUpdated";

        private const string NORMAL_LOSE_LEVEL = "normalloseLevel";
        private const string SIDE_CONTENT_LOSE_LEVEL = "sidecontentloseLevel";

        private const string BUNDLE_LIMIT_KEY = "bundle_limit";
        private const string LAST_SPEND_VALUE = "lastPurchaseValue";
		private const string INSTALLED_DATE = "installedDate";
        private const string TIMES_SHOWED = "timesShowed_";

        private const string LAST_TIME_PLAYED = "lastTimePlayed";
        private const string LAST_LOGIN_DATE = "lastLoginDate";
        private const string DAILY_LOGIN_DAY = "dailyLoginDay";
        private const string HAS_CLAIMED_CURRENT_DAILY_LOGIN_REWARD = "hasClaimedCurrentDailyLoginReward";

        private const string PVP_NEW_EVENT = "pvpnewevent";
        private const string DAILY_CHALLENGE_NEW_EVENT = "dailychallengenewevent";
        private const string VIP_NEW_EVENT = "vipnewevent";

        private const string HAS_SEEN_DLC_PROMPT_POPUP = "hasSeenDlcPromptPopup";

        static Action<IDictionary<string, object>> fetchSuccess;
        static Action<APIError> fetchFailure;
        static Action<IDictionary<string, object>> successClaim;
        static Action<APIError> failureClaim;
        #endregion

        /// <summary>
        /// Construction goes straight through Reinitialize, so a new User already reads
        /// GS.Api.State and has its event handlers attached.
        /// </summary>
        public User()
        {
            Reinitialize();
        }

        public long hasPaid {
            get {
                return GetValue<long> (HAS_PAID, 0L);
            }
            // Besides storing the value, the setter publishes it in string form as the purchasedAt
            // identifier.
            set {
                SetValue<long> (HAS_PAID, value);
                GS.Api.SetIdentifier<string>("purchasedAt", value.ToString());
            }
        }

        public long totalPurchases {
            get {
                return GetValue<long> (TOTAL_PURCHASES, 0L);
            }
            set {
                SetValue<long> (TOTAL_PURCHASES, value);
            }
        }

        public float totalGrossRevenue {
            get {
                return GetValue<float> (TOTAL_GROSS_REVENUE, 0);
            }
            set {
                SetValue<float> (TOTAL_GROSS_REVENUE, value);
            }
        }

        public long daysSinceLastBankOffer {
            get {
                return GetValue<long> (DAYS_SINCE_LAST_BANK_OFFER, 0L);
            }
            set {
                SetValue<long> (DAYS_SINCE_LAST_BANK_OFFER, value);
            }
        }

        public long bankOffersShown {
            get {
                return GetValue<long> (BANK_OFFERS_SHOWN, 0L);
            }
            set {
                SetValue<long> (BANK_OFFERS_SHOWN, value);
            }
        }

        public long bankOffersPurchases {
            get {
                return GetValue<long> (BANK_OFFERS_PURCHASES, 0L);
            }
            set {
                SetValue<long> (BANK_OFFERS_PURCHASES, value);
            }
        }

        public long currentLevel {
            get {
                // Reads as 1 when nothing is stored.
                return GetValue<long> (CURRENT_LEVEL, 1L);
            }
            set {
                // Zero or negative values are dropped: nothing is stored and no unlockedLevelId
                // identifier is sent.
                if(value > 0) {
                    SetValue<long> (CURRENT_LEVEL, value);
					GS.Api.SetIdentifier<string>("unlockedLevelId", value.ToString());
                }
            }
        }

        public long maxLevelType {
            get {
                return GetValue<long> (MAX_WORLD_LEVEL_TYPE, 0L);
            }
            set {
                SetValue<long> (MAX_WORLD_LEVEL_TYPE, value);
            }
        }

        public long maxLevel {
            get {
                // The stored value is capped by the configured level count, e.g. stored 250 with
                // config maxLevel 200 returns 200; an absent key reads as 1.
                return System.Math.Min(GetValue<long> (MAX_LEVEL, 1L), SingletonBehaviour<GlobalState>.Instance.Config.level.maxLevel);
            }
            set {
                // The setter stores the raw value, so the cap applies only on read and a raised
                // config limit exposes the higher stored value again.
                SetValue<long> (MAX_LEVEL, value);
            }
        }

        public long maxWorldLevel {
            get {
                return GetValue<long> (MAX_WORLD_LEVEL, 0L);
            }
            set {
                SetValue<long> (MAX_WORLD_LEVEL, value);
            }
        }

        public long lastLevelLost {
            get {
                return GetValue<long> (LAST_LEVEL_LOST, 0L);
            }
            set {
                SetValue<long> (LAST_LEVEL_LOST, value);
            }
        }

        public long ratedAppRetries {
            get {
                // When appRater.checkVersion is on, Application.version is appended to the key, so
                // every app version keeps its own retry count starting at 0; toggling the flag
                // switches between the two keys.
                return GetValue<long> (RATED_APP_RETRIES + (SingletonBehaviour<GlobalState>.Instance.Config.appRater.checkVersion ? Application.version : string.Empty), 0L);
            }
            set {
                SetValue<long> (RATED_APP_RETRIES + (SingletonBehaviour<GlobalState>.Instance.Config.appRater.checkVersion ? Application.version : string.Empty), value);
            }
        }

        public long vipTrophies {
            get {
                return GetValue<long>(VIP_TROPHIES, 0L);
            }
            set {
                SetValue<long>(VIP_TROPHIES, value);
            }
        }

        public long globalLevels {
            get {
                return GetValue<long> (GLOBAL_LEVELS, 0L);
            }
            set {
                SetValue<long> (GLOBAL_LEVELS, value);
            }
        }

        public float lastSpendValue
        {
            get
            {
              return GetValue<float>(LAST_SPEND_VALUE, 0);
            }

            set
            {
              SetValue<float>(LAST_SPEND_VALUE, value);
              GS.Api.SetIdentifier<string>("lastSpendValue", value.ToString());
            }
        }

        public bool attemptGooglePlayLogin {
            get {
                return GetValue<bool>(ATTEMPT_GOOGLE_PLAY_LOGIN, true);
            }
            set {
                SetValue<bool>(ATTEMPT_GOOGLE_PLAY_LOGIN, value);
            }
        }

        public bool hasConnectedFacebook {
            get {
                return GetValue<bool>(HAS_CONNECTED_FACEBOOK, false);
            }
            set {
                SetValue<bool>(HAS_CONNECTED_FACEBOOK, value);
            }
        }

        public bool hasRatedApp {
            get {
                // Same version-suffixed key scheme as ratedAppRetries, so with checkVersion on a
                // new build reads false until this is set again.
                return GetValue<bool>(HAS_RATED_APP + (SingletonBehaviour<GlobalState>.Instance.Config.appRater.checkVersion ? Application.version : string.Empty), false);
            }
            set {
                SetValue<bool>(HAS_RATED_APP + (SingletonBehaviour<GlobalState>.Instance.Config.appRater.checkVersion ? Application.version : string.Empty), value);
            }
        }

        public bool hasInstalled
        {
            get
            {
                return GetValue<bool>(HAS_INSTALLED, false);
            }
            set
            {
                // Runs before the flag is written, so it sees the old value: the install time is
                // stamped when the flag was false, or true with no date yet; once both exist,
                // later sets keep the first date. Setting false on a fresh profile also stamps it.
                if (!hasInstalled || (hasInstalled && installedDate == 0))
                { 
                    installedDate = DateTimeUtil.GetUnixTime();
                }
                SetValue<bool>(HAS_INSTALLED, value);
            }
        }

		public long installedDate {
			get {
                return GetValue<long>(INSTALLED_DATE, 0);
			}
			// Storing the date also publishes it as the installedAt identifier, so the stamp in
			// hasInstalled reaches GS.Api too.
			set {
                SetValue<long>(INSTALLED_DATE, value);
				GS.Api.SetIdentifier<string>("installedAt", value.ToString());
			}
		}

        public long lastTimePlayed {
            get {
                return GetValue<long>(LAST_TIME_PLAYED, 0L);
            }
            set {
                SetValue<long>(LAST_TIME_PLAYED, value);
            }
        }

        public bool hasRejectedPermissions {
            get {
                return GetValue<bool>(HAS_REJECTED_PERMISSIONS, false);
            }
            set {
                SetValue<bool>(HAS_REJECTED_PERMISSIONS, value);
            }
        }

        public bool normalLoseLevel
        {
            get
            {
                return GetValue<bool>(NORMAL_LOSE_LEVEL, false);
            }
            set
            {
                SetValue<bool>(NORMAL_LOSE_LEVEL, value);
            }
        }

        public bool sideContentLoseLevel
        {
            get
            {
                return GetValue<bool>(SIDE_CONTENT_LOSE_LEVEL, false);
            }
            set
            {
                SetValue<bool>(SIDE_CONTENT_LOSE_LEVEL, value);
            }
        }
        /// <summary>
        /// Adds one round to today's bucket of the activity list, where index 0 is today and each
        /// later index is one day older; days missed since the last update are filled with zero
        /// buckets and the list is cut to the configured window.
        /// </summary>
        private void AddToActivityIndex()
        {
            int value = 1;
            List<object> activityList;
            // An empty string means no history yet, so the list starts empty.
            string data = GetValue<string>(ACTIVITY_DATA, string.Empty);
            if (data == string.Empty)
            {
                activityList = new List<object>();
            }
            else
            {
                activityList = data.Parse<List<object>>(); //json to list
            }

            string dataLastUpdated = GetValue<string> (ACTIVITY_DATA_LAST_UPDATED, string.Empty);
            DateTime dateTimeNow = DateTime.UtcNow.Date;
            DateTime oldDate;
            // With no stored timestamp the last update counts as today, so no zero days are
            // inserted.
            if (dataLastUpdated == string.Empty)
            {
                oldDate = DateTime.UtcNow.Date;
            }
            else
            {
                DateTime dateTimeDataLastUpdated;
                // A timestamp that fails to parse also falls back to today.
                if (!DateTime.TryParse(dataLastUpdated, out dateTimeDataLastUpdated))
                {
                    dateTimeDataLastUpdated = DateTime.UtcNow.Date;
                }
                oldDate = dateTimeDataLastUpdated.Date;
            }

            // Today's date is saved as the new timestamp before the list is changed.
            SetValue<string> (ACTIVITY_DATA_LAST_UPDATED, dateTimeNow.ToString ());
            if (activityList.Count > 0)
            {
                // A stored date later than today discards the whole history and starts a single
                // fresh bucket.
                if (oldDate > dateTimeNow)
                {
                    activityList.Clear();
                    activityList.Add(0);
                }
                else
                {
                    dateTimeNow = new DateTime(dateTimeNow.Year, dateTimeNow.Month, dateTimeNow.Day);
                    oldDate = new DateTime(oldDate.Year, oldDate.Month, oldDate.Day);

                    var difference = dateTimeNow - oldDate;
                    double totalDays = difference.TotalDays;
                    // Inserts one zero bucket per elapsed day at the front: a last update three
                    // days ago gives totalDays 3, the loop adds two and the line after it a third,
                    // so today gets a new bucket and the old one shifts to index 3. The same day
                    // gives 0 and nothing is inserted.
                    if (totalDays >= 1)
                    {
                        for(int i = 1; i < totalDays; i++)
							activityList.Insert(0, 0);
						activityList.Insert(0, 0);
                    }
                }
            }
            else
            {
                // An empty list gets its first bucket for today.
                activityList.Add(0);
            }

			// Entries are converted through their string form because the JSON parse hands back
			// plain objects; today's bucket is then raised by one.
			activityList[0] = int.Parse(activityList[0].ToString()) + value;

			// Keeps only daysForActivityIndex buckets by dropping the oldest from the end, e.g. 9
			// buckets with a window of 7 removes the last 2.
			int days = activityList.Count - SingletonBehaviour<GlobalState>.Instance.Config.activityIndex.daysForActivityIndex;
			if (days > 0) {
				activityList.RemoveRange (activityList.Count - days, days);
			}

            data = activityList.Stringify(false);
            SetValue<string>(ACTIVITY_DATA, data);
        }

        /// <summary>
        /// Publishes the activity index as the sum of all stored buckets divided by the configured
        /// window length, not by the number of buckets: buckets 2, 0, 1 with a 7-day window give 3
        /// / 7, about 0.43.
        /// </summary>
        private void UpdateAverageActivityIndex()
        {
            float sum = 0;
            string data = GetValue<string>(ACTIVITY_DATA, string.Empty);

            List<object> activityList;
            if (data == string.Empty)
            {
                activityList = new List<object>();
            }
            else
            {
                activityList = data.Parse<List<object>>(); //json to list
            }

            for (int i = 0; i < activityList.Count; i++)
            {
                sum += int.Parse(activityList[i].ToString());
            }

            float average = sum / SingletonBehaviour<GlobalState>.Instance.Config.activityIndex.daysForActivityIndex;
			GS.Api.SetIdentifier<string>("activityIndex", average.ToString());
        }

        public long timesShowed
        {
            get
            {
                return GetValue<long>(TIMES_SHOWED, 0L);
            }
            set
            {
                SetValue<long>(TIMES_SHOWED, value);
            }
        }

        public long lastLoginDate
        {
            get
            {
                return GetValue<long>(LAST_LOGIN_DATE, 0L);
            }
            set
            {
                SetValue<long>(LAST_LOGIN_DATE, value);
            }
        }

        public long dailyLoginDay
        {
            get
            {
                return GetValue<long>(DAILY_LOGIN_DAY, 0L);
            }
            set
            {
                SetValue<long>(DAILY_LOGIN_DAY, value);
            }
        }

        public bool hasClaimedCurrentDailyLoginReward
        {
            get
            {
                return GetValue<bool>(HAS_CLAIMED_CURRENT_DAILY_LOGIN_REWARD, false);
            }
            set
            {
                SetValue<bool>(HAS_CLAIMED_CURRENT_DAILY_LOGIN_REWARD, value);
            }
        }

        /// <summary>
        /// This flag and the two after it default to true, so they read as set until false is
        /// stored.
        /// </summary>
        public bool newPVPEvent
        {
            get 
            {
                return GetValue<bool>(PVP_NEW_EVENT, true);
            }

            set 
            {
                SetValue<bool>(PVP_NEW_EVENT, value);
            }
        }

        public bool newDailyChallengeEvent
        {
            get
            {
                return GetValue<bool>(DAILY_CHALLENGE_NEW_EVENT, true);
            }

            set
            {
                SetValue<bool>(DAILY_CHALLENGE_NEW_EVENT, value);
            }
        }

        public bool newVIPEvent
        {
            get
            {
                return GetValue<bool>(VIP_NEW_EVENT, true);
            }

            set
            {
                SetValue<bool>(VIP_NEW_EVENT, value);
            }
        }

        public bool hasSeenDclPromptPopup
        {
            get
            {
                return GetValue<bool>(HAS_SEEN_DLC_PROMPT_POPUP, false);
            }
            set
            {
                SetValue<bool>(HAS_SEEN_DLC_PROMPT_POPUP, value);
            }
        }

        /// <summary>
        /// The child handlers below are assigned only in Initialize; their private setters keep
        /// callers from swapping them.
        /// </summary>
        public Levels levels {
            get;
            private set;
        }

        public Settings settings {
            get;
            private set;
        }

        public Purchasables purchasables {
            get;
            private set;
        }

        public Tutorials tutorials {
            get;
            private set;
        }

        public Notifications notifications {
            get;
            private set;
        }

        public Sessions sessions {
            get;
            private set;
        }

        public Quests quests {
            get;
            private set;
        }

        public Social social {
            get;
            private set;
        }

        public LiveEventState events {
            get;
            private set;
        }

        public AdvertisementState advertisement {
            get;
            private set;
        }

        public PVPState pvp {
            get;
            private set;
        }

        public VIPState vip
        {
            get;
            private set;
        }

        public GlobalLeaderboardState globalLeaderboard {
            get;
            private set;
        }

        public DailyChallengeState dailyChallengeHandler
        {
            get;
            private set;
        }

        public AuxDailyChallengeState dailyChallengeAuxHandler
        {
            get;
            private set;
        }

        public BankState bank
        {
            get;
            private set;
        }

        /// <summary>
        /// Rebuilds every child handler from the given state, so calling it again replaces all the
        /// child references.
        /// </summary>
        public override void Initialize (IDictionary<string, object> topLevelState)
        {
            base.Initialize (topLevelState);
            // These four get UpdateAndNotifyListenersCallback, so their changes call GS.Api.Update
            // and notify this object's listeners; the rest are built without that link.
            levels = BuildStateHandlerWithCallback<Levels> (GS.Api.State, UpdateAndNotifyListenersCallback);
            social = BuildStateHandlerWithCallback<Social> (GS.Api.State, UpdateAndNotifyListenersCallback);
            dailyChallengeHandler = BuildStateHandlerWithCallback<DailyChallengeState>(GS.Api.State, UpdateAndNotifyListenersCallback);
            dailyChallengeAuxHandler = BuildStateHandlerWithCallback<AuxDailyChallengeState>(GS.Api.State, UpdateAndNotifyListenersCallback);
            settings = BuildStateHandler<Settings> ();
            purchasables = BuildStateHandler<Purchasables> ();
            tutorials = BuildStateHandler<Tutorials> ();
            notifications = BuildStateHandler<Notifications> ();
            sessions = BuildStateHandler<Sessions> ();
            quests = BuildStateHandler<Quests> ();
            events = BuildStateHandler<LiveEventState>();
            advertisement = BuildStateHandler<AdvertisementState>();
            pvp = BuildStateHandler<PVPState>();
            vip = BuildStateHandler<VIPState>();
            globalLeaderboard = BuildStateHandler<GlobalLeaderboardState>();
            bank = BuildStateHandler<BankState>();
            // The average is published once per initialization, while buckets are added on each
            // RoundEndEvent; nothing here recomputes the average after a round.
            UpdateAverageActivityIndex();
            GlobalState.EventService.Persistent.AddEventHandler<RoundEndEvent>(AddToActivityIndex);
            GlobalState.EventService.Persistent.AddEventHandler<SocialConnectEvent>(OnSocialConnect);
        }

        /// <summary>
        /// Detaches both event handlers before Initialize attaches them again, reading the current
        /// GS.Api.State.
        /// </summary>
        public void Reinitialize ()
        {
            GlobalState.EventService.RemoveEventHandler<RoundEndEvent>(AddToActivityIndex);
            GlobalState.EventService.RemoveEventHandler<SocialConnectEvent>(OnSocialConnect);
            Initialize (GS.Api.State);
        }

        /// <summary>
        /// Both bounds are inclusive on the capped maxLevel: with maxLevel 10, the range 5..10
        /// gives true and 11..20 gives false.
        /// </summary>
        public bool IsMaxLevelInRange(int lowerBound, int upperBound)
        {
            return lowerBound <= this.maxLevel && !(this.maxLevel > upperBound);
        }

        /// <summary>
        /// Increments a counter whose key joins the prefix, bundle id and both date strings, so
        /// each bundle and date window counts separately; a missing key starts at 0, so the first
        /// call stores 1.
        /// </summary>
        public void UpdateBundleItemPurchaseLimit(string bundleId, string startDate, string endDate)
        {
            string limitKey = BUNDLE_LIMIT_KEY + bundleId + startDate + endDate;
            int limit = GetValue(limitKey, 0);
            limit++;
            SetValue<int>(limitKey, limit);
        }

        /// <summary>
        /// Returns the count stored by UpdateBundleItemPurchaseLimit for the same three strings, or
        /// 0 when none is stored.
        /// </summary>
        public int GetBundleItemPurchaseLimit(string bundleId, string startDate, string endDate)
        {
            string limitKey = BUNDLE_LIMIT_KEY + bundleId + startDate + endDate;
            return GetValue(limitKey, 0);
        }

        /// <summary>
        /// Writes only when the key is absent or holds a different value, so repeating the current
        /// value triggers no save or notification.
        /// </summary>
        protected override void SetValue<T> (string key, object value, bool save = true)
        {
            // The cast to T throws if value is not of type T.
            if (!state.Has<T> (key) || !state [key].Equals ((T)value)) {
                state.Set (key, value);
                // With save false the change stays in the state object, with no GS.Api.Update call
                // and no listener notification.
                if (save) {
                    Update ();
                    NotifyListenersCallback (null);
                }
            }
        }

        /// <summary>
        /// Shared by the four linked child handlers; the sender is ignored, and this object saves
        /// and notifies its own listeners.
        /// </summary>
        private void UpdateAndNotifyListenersCallback(Observable target)
        {
            Update();
            NotifyListeners();
        }

        private void Update ()
        {
            GS.Api.Update ();
        }

        /// <summary>
        /// Sends the connected account's name and picture URL to the identity manager; the empty
        /// callbacks mean success and failure are both ignored.
        /// </summary>
        private void OnSocialConnect(SocialConnectEvent socialConnectEvent)
        {
            GS.Api.IdentityManager.ChangeDisplayName(socialConnectEvent.name, (IDictionary<string, object> dict) => { }, (APIError error) => { });
            GS.Api.IdentityManager.ChangeDisplayImage(socialConnectEvent.pictureUrl, (IDictionary<string, object> dict) => { }, (APIError error) => { });
        }
    }
}
