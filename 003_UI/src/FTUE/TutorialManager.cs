/*
 * Matches trigger events against the tutorial list from the config and keeps two records: the ids
 * of running steps and, for each step shown, the object created for it. Starting a step goes
 * through ShowTutorialEvent, so OnShowTutorial creates the object for steps started here and
 * elsewhere alike. Update then watches those objects and completes a step once its object is gone.
 * Completing a step dispatches a new progress event, which can start further steps within the same
 * call.
 */
using System.Collections.Generic;
using Service;
using StringConstants;
using UnityEngine;

namespace FTUE
{
    /// <summary>
    /// Runs the tutorials of Resources/TutorialConfig. A TutorialProgressEvent starts each tutorial whose
    /// trigger, level and identifier it matches and that the player has not completed: ShowTutorialEvent
    /// goes out and the step's prefab (Resources/Tutorials/&lt;id&gt;) is shown. When that object is gone
    /// the step is kept complete in User.tutorials, its reward is given and TutorialCompleteEvent goes
    /// out, followed by a TutorialComplete progress event naming it, which starts the steps chained to it.
    /// The other triggers come from the game events that mark their moments, with the level they
    /// happen in (the player's highest on the map and for popups) and what names them.
    /// </summary>
    public sealed class TutorialManager : MonoBehaviour, TutorialService
    {
        private const string CONFIG_PATH = "TutorialConfig";

        private readonly HashSet<string> activesTutorialsID = new HashSet<string>();
        private readonly Dictionary<string, GameObject> shown = new Dictionary<string, GameObject>();
        private TutorialConfig config;

        public bool TutorialActive
        {
            get { return this.activesTutorialsID.Count > 0; }
        }

        public List<TutorialConfig.TutorialData> Tutorials
        {
            get { return this.config.tutorials; }
        }

        public HashSet<string> ActivesTutorialsID
        {
            get { return this.activesTutorialsID; }
        }

        public List<TutorialConfig.TutorialData> KidPowerUpsTutorials
        {
            get { return this.config.tutorials.FindAll(t => t.unlockKidPowerUp); }
        }

        public long TutorialStep { get; set; }

        private void Awake()
        {
            TextAsset data = Resources.Load<TextAsset>(CONFIG_PATH);
            // A missing or empty config gives an empty list of tutorials. The null checks below
            // keep Find and FindAll from failing on lists the JSON left out.
            this.config = data != null && !string.IsNullOrEmpty(data.text) ? JsonUtility.FromJson<TutorialConfig>(data.text) : new TutorialConfig();
            this.config.tutorials = this.config.tutorials ?? new List<TutorialConfig.TutorialData>();
            this.config.rewardLists = this.config.rewardLists ?? new List<TutorialConfig.RewardList>();
            // Handlers go on the Persistent channel, so they stay when a scene unloads and the
            // Transient channel is cleared.
            Event.EventRegistry events = GlobalState.EventService.Persistent;
            events.AddEventHandler<TutorialProgressEvent>(this.OnTutorialProgress);
            events.AddEventHandler<ShowTutorialEvent>(this.OnShowTutorial);
            events.AddEventHandler<LevelIntroCompleteEvent>(() => Progress(TutorialTrigger.LevelStart, Level.levelState.levelNumber));
            events.AddEventHandler<OutOfMovesEvent>(() => Progress(TutorialTrigger.OutOfMoves, Level.levelState.levelNumber));
            events.AddEventHandler<LevelCompleteEvent>(e => Progress(TutorialTrigger.LevelComplete, e.number, e.Result.ToString()));
            events.AddEventHandler<EnterMapEvent>(() => Progress(TutorialTrigger.SagaMap, GlobalState.User.maxLevel));
            events.AddEventHandler<PowerUpFilledEvent>(e => Progress(TutorialTrigger.PowerUpFill, Level.levelState.levelNumber, e.type.ToString()));
            events.AddEventHandler<ColorEliminatedEvent>(e => Progress(TutorialTrigger.BubbleColorEliminated, Level.levelState.levelNumber, e.color.ToString()));
            events.AddEventHandler<Caldevan.BossMode.DamageBossEvent>(() => Progress(TutorialTrigger.BossTookDamage, Level.levelState.levelNumber));
            // A popup without a config gives a null identifier, which only tutorials with no
            // identifier accept.
            events.AddEventHandler<PopupDisplayedEvent>(e => Progress(TutorialTrigger.PopupLaunched, GlobalState.User.maxLevel, e.Popup.Config?.Type.ToString()));
        }

        private static void Progress(TutorialTrigger trigger, long level, string identifier = null)
        {
            GlobalState.EventService.Dispatch(new TutorialProgressEvent(trigger, level, identifier));
        }

        public TutorialConfig.TutorialData GetTutorialByID(string key)
        {
            return this.config.tutorials.Find(t => t.id == key);
        }

        public TutorialConfig.TutorialData ExistsTutorialInMap(long level)
        {
            // Returns the first unfinished map tutorial whose level rule accepts the level, or
            // null.
            return this.config.tutorials.Find(t => t.inMap && LevelMatches(t, level) && !this.IsComplete(t));
        }

        private void OnTutorialProgress(TutorialProgressEvent gameEvent)
        {
            // One progress event can start several tutorials, and a step already running or
            // finished is skipped.
            foreach (TutorialConfig.TutorialData tutorial in this.config.tutorials)
            {
                if (tutorial.trigger == gameEvent.trigger
                    && LevelMatches(tutorial, gameEvent.Level)
                    && (string.IsNullOrEmpty(tutorial.identifier) || tutorial.identifier == gameEvent.identifier)
                    && !this.activesTutorialsID.Contains(tutorial.id)
                    && !this.IsComplete(tutorial))
                {
                    this.Show(tutorial);
                }
            }
        }

        private void Show(TutorialConfig.TutorialData tutorial)
        {
            // Marking the id active here keeps later progress events from starting the step again
            // while it runs.
            this.activesTutorialsID.Add(tutorial.id);
            GlobalState.EventService.Dispatch(new ShowTutorialEvent(tutorial.id, tutorial.disableLoadingOverlay));
        }

        /// <summary>
        /// Shows the step's object, whether this service or another part of the game asked for it.
        /// </summary>
        private void OnShowTutorial(ShowTutorialEvent gameEvent)
        {
            TutorialConfig.TutorialData tutorial = this.GetTutorialByID(gameEvent.id);
            // A step that already holds an object is not created twice, and an unknown id is
            // ignored.
            if (tutorial == null || this.shown.ContainsKey(tutorial.id))
            {
                return;
            }
            // Steps started directly by a ShowTutorialEvent become active here.
            this.activesTutorialsID.Add(tutorial.id);
            this.TutorialStep = tutorial.step;
            GameObject prefab = GlobalState.AssetService.LoadAsset<GameObject>(ResourcesAssets.TUTORIALS + tutorial.id);
            // Without a prefab, a null is stored, so Update completes the step on its next run.
            this.shown[tutorial.id] = prefab != null ? Instantiate(prefab) : null;
        }

        /// <summary>
        /// A step ends when its object is destroyed, by itself or with its scene.
        /// </summary>
        private void Update()
        {
            // The set is copied because Complete removes ids and its progress event can add new
            // ones, and a HashSet cannot change while it is being enumerated.
            foreach (string id in new List<string>(this.activesTutorialsID))
            {
                GameObject instance;
                // Unity's equality reports a destroyed object as null, which is how a finished
                // step is noticed. Active ids with no stored object are left alone.
                if (this.shown.TryGetValue(id, out instance) && instance == null)
                {
                    this.Complete(this.GetTutorialByID(id));
                }
            }
        }

        private void Complete(TutorialConfig.TutorialData tutorial)
        {
            this.activesTutorialsID.Remove(tutorial.id);
            this.shown.Remove(tutorial.id);
            GlobalState.User.tutorials.SetComplete(tutorial.id);
            // The reward list is looked up by the step's reward name. An empty name or no matching
            // list gives no reward; otherwise each entry is applied with its count.
            TutorialConfig.RewardList rewards = this.config.rewardLists.Find(r => r.id == tutorial.reward);
            if (!string.IsNullOrEmpty(tutorial.reward) && rewards != null)
            {
                foreach (TutorialConfig.Reward reward in rewards.rewards)
                {
                    GlobalState.Instance.Services.Get<RewardService>().Create(reward.item).Apply(reward.count);
                }
            }
            GlobalState.EventService.Dispatch(new TutorialCompleteEvent());
            // Sent last, after the step is saved complete and removed from the active set.
            GlobalState.EventService.Dispatch(new TutorialProgressEvent(TutorialTrigger.TutorialComplete, tutorial.id));
        }

        private bool IsComplete(TutorialConfig.TutorialData tutorial)
        {
            State.Tutorials tutorials = GlobalState.User.tutorials;
            // With forceTutorials set, every tutorial counts as unfinished, so finished steps can
            // run again.
            return !tutorials.forceTutorials && tutorials.IsComplete(tutorial.id);
        }

        private static bool LevelMatches(TutorialConfig.TutorialData tutorial, long level)
        {
            ComparerType comparer = tutorial.levelComparer;
            // Comparer bits combine: Lesser with Equals and a level of 5 accepts any level up to
            // 5, and a comparer with no bits accepts none.
            return ((comparer & ComparerType.Lesser) != 0 && level < tutorial.level)
                || ((comparer & ComparerType.Equals) != 0 && level == tutorial.level)
                || ((comparer & ComparerType.Greater) != 0 && level > tutorial.level);
        }
    }
}
