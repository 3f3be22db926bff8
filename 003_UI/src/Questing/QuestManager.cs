using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Chests;
using Newtonsoft.Json;
using Questing.Restrictions;
using Service;
using UnityEngine;

namespace Questing
{
    /// <summary>
    /// The quest service: one quest per rating, picked from the quest data by the player's level,
    /// running for a fixed time. The quest data's tableMap is keyed by the first level of each
    /// tier ("1", "30", ...) and names each rating's chest loot table for that tier. Rerolling a
    /// quest and buying more time cost coins.
    /// </summary>
    public sealed class QuestManager : QuestService
    {
        /// <summary>
        /// The ratings a quest is given for; None is no rating.
        /// </summary>
        private static readonly QuestRatingType[] RATINGS = { QuestRatingType.Bronze, QuestRatingType.Silver, QuestRatingType.Gold };

        public const string QUEST_DATA_PATH = "QuestData";
        public const string RESTRICTIONS_PATH = "QuestRestrictionFactory";
        public const long QUEST_DURATION_SECONDS = 24 * 60 * 60;
        public const int REROLL_COST = 50;
        public const int TIME_EXTENSION_COST = 100;

        private readonly Dictionary<QuestRatingType, Quest> quests = new Dictionary<QuestRatingType, Quest>();
        private QuestData data;
        private QuestRestrictionFactory restrictionFactory;
        private bool timedOut;

        public QuestManager()
        {
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(this.OnGSInitialized);
        }

        public bool Enabled
        {
            get { return this.data != null && this.quests.Count > 0; }
        }

        public bool HasProgressed
        {
            get { return this.quests.Values.ToList().Aggregate(false, (any, quest) => quest.HasProgressed || any); }
        }

        /// <summary>
        /// 1 for the first tier; one more for each tableMap level the player has reached.
        /// </summary>
        public int CurrentTier
        {
            get { return System.Math.Max(1, this.TierLevels.Count(level => level <= GlobalState.User.maxLevel)); }
        }

        public Dictionary<QuestRatingType, Quest> Quests
        {
            get { return this.quests; }
        }

        public QuestRestrictionFactory RestrictionFactory
        {
            get
            {
                if (this.restrictionFactory == null)
                {
                    this.restrictionFactory = Resources.Load<QuestRestrictionFactory>(RESTRICTIONS_PATH);
                }
                return this.restrictionFactory;
            }
        }

        private List<int> TierLevels
        {
            get { return this.data.tableMap.Keys.Select(int.Parse).OrderBy(level => level).ToList(); }
        }

        public List<ChestReward> RollReward(QuestRatingType rating)
        {
            int tierLevel = this.TierLevels[this.CurrentTier - 1];
            return GlobalState.ChestService.GetRewards(this.data.tableMap[tierLevel.ToString()][rating]);
        }

        public bool AllQuestsCompleted()
        {
            return this.quests.Values.All(quest => quest.Complete);
        }

        public bool CanRerollQuest(QuestRatingType rating)
        {
            Quest quest;
            return this.quests.TryGetValue(rating, out quest) && !quest.Complete
                && GlobalState.User.purchasables.coins.quantity >= REROLL_COST
                && this.Candidates(rating).Any(definition => definition.id != quest.ID);
        }

        /// <summary>
        /// Swaps the quest for another of the player's level, for coins; its progress starts over.
        /// </summary>
        public void RerollQuest(QuestRatingType rating)
        {
            if (!this.CanRerollQuest(rating))
            {
                return;
            }
            Quest old = this.quests[rating];
            GlobalState.User.purchasables.coins.quantity -= REROLL_COST;
            GlobalState.User.quests.rerolls++;
            old.Reset();
            this.StartQuest(rating, this.Pick(this.Candidates(rating).Where(definition => definition.id != old.ID).ToList()));
            GlobalState.EventService.Dispatch(new UpdateQuestsEvent());
        }

        public int TimeExtensionCost()
        {
            return TIME_EXTENSION_COST;
        }

        /// <summary>
        /// For coins, the quests get another full run of time.
        /// </summary>
        public void PurchaseMoreTime()
        {
            var coins = GlobalState.User.purchasables.coins;
            if (coins.quantity < TIME_EXTENSION_COST)
            {
                return;
            }
            coins.quantity -= TIME_EXTENSION_COST;
            GlobalState.User.quests.secondsTilReset += QUEST_DURATION_SECONDS;
            this.timedOut = false;
            GlobalState.EventService.Dispatch(new QuestTimePurchasedEvent());
        }

        /// <summary>
        /// New quests for every rating, with a full run of time.
        /// </summary>
        public void ForceReset()
        {
            State.Quests state = GlobalState.User.quests;
            state.rerolls = 0;
            state.secondsTilReset = QUEST_DURATION_SECONDS;
            this.timedOut = false;
            foreach (QuestRatingType rating in RATINGS)
            {
                Quest old;
                if (this.quests.TryGetValue(rating, out old))
                {
                    old.Reset();
                }
                this.StartQuest(rating, this.Pick(this.Candidates(rating)));
            }
            GlobalState.EventService.Dispatch(new UpdateQuestsEvent());
        }

        /// <summary>
        /// The first quest of each rating whose level range holds the player.
        /// </summary>
        public void ForceTutorialQuests()
        {
            State.Quests state = GlobalState.User.quests;
            state.secondsTilReset = QUEST_DURATION_SECONDS;
            // All old quests go first: the random ones of the later ratings must not be kept out
            // of the earlier ratings' choice.
            foreach (Quest old in this.quests.Values)
            {
                old.Reset();
            }
            this.quests.Clear();
            foreach (QuestRatingType rating in RATINGS)
            {
                this.StartQuest(rating, this.Candidates(rating).FirstOrDefault());
            }
            GlobalState.EventService.Dispatch(new UpdateQuestsEvent());
        }

        private void OnGSInitialized()
        {
            GlobalState.EventService.RemoveEventHandler<GSInitializedEvent>(this.OnGSInitialized);
            TextAsset asset = GlobalState.AssetService.LoadAsset<TextAsset>(QUEST_DATA_PATH);
            if (asset == null || string.IsNullOrEmpty(asset.text))
            {
                return;
            }
            this.data = JsonConvert.DeserializeObject<QuestData>(asset.text);
            GlobalState.EventService.Persistent.AddEventHandler<QuestResetEvent>(this.ForceReset);
            this.LoadQuests();
            GlobalState.Instance.RunCoroutine(this.WatchTimeout());
        }

        /// <summary>
        /// Keeps the saved quests while their time runs; a new player gets new ones.
        /// </summary>
        private void LoadQuests()
        {
            State.Quests state = GlobalState.User.quests;
            bool saved = RATINGS
                .All(rating => this.data.quests.Any(definition => definition.id == state[rating].questID));
            if (!saved)
            {
                this.ForceReset();
                return;
            }
            foreach (QuestRatingType rating in RATINGS)
            {
                string id = state[rating].questID;
                this.quests[rating] = new Quest(this.data.quests.First(definition => definition.id == id), rating);
            }
            this.timedOut = state.secondsTilReset == 0;
        }

        private void StartQuest(QuestRatingType rating, QuestDefinition definition)
        {
            State.QuestProgress progress = GlobalState.User.quests[rating];
            progress.questID = definition.id;
            progress.ResetToDefaults();
            progress.startedAt = Util.DateTimeUtil.GetUnixTime();
            this.quests[rating] = new Quest(definition, rating);
        }

        /// <summary>
        /// The definitions whose level range holds the player and that no other rating runs.
        /// </summary>
        private List<QuestDefinition> Candidates(QuestRatingType rating)
        {
            long level = GlobalState.User.maxLevel;
            var others = this.quests.Where(pair => pair.Key != rating).Select(pair => pair.Value.ID).ToList();
            return this.data.quests
                .Where(definition => definition.MinimumLevel <= level && level <= definition.MaximumLevel)
                .Where(definition => !others.Contains(definition.id))
                .ToList();
        }

        private QuestDefinition Pick(List<QuestDefinition> definitions)
        {
            return definitions[Random.Range(0, definitions.Count)];
        }

        private IEnumerator WatchTimeout()
        {
            var wait = new WaitForSecondsRealtime(1f);
            while (true)
            {
                if (!this.timedOut && GlobalState.User.quests.secondsTilReset == 0)
                {
                    this.timedOut = true;
                    GlobalState.EventService.Dispatch(new QuestTimeoutEvent());
                }
                yield return wait;
            }
        }
    }
}
