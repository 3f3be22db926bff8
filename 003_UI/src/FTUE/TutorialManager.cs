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
            this.config = data != null && !string.IsNullOrEmpty(data.text) ? JsonUtility.FromJson<TutorialConfig>(data.text) : new TutorialConfig();
            this.config.tutorials = this.config.tutorials ?? new List<TutorialConfig.TutorialData>();
            this.config.rewardLists = this.config.rewardLists ?? new List<TutorialConfig.RewardList>();
            GlobalState.EventService.Persistent.AddEventHandler<TutorialProgressEvent>(this.OnTutorialProgress);
            GlobalState.EventService.Persistent.AddEventHandler<ShowTutorialEvent>(this.OnShowTutorial);
        }

        public TutorialConfig.TutorialData GetTutorialByID(string key)
        {
            return this.config.tutorials.Find(t => t.id == key);
        }

        public TutorialConfig.TutorialData ExistsTutorialInMap(long level)
        {
            return this.config.tutorials.Find(t => t.inMap && LevelMatches(t, level) && !this.IsComplete(t));
        }

        private void OnTutorialProgress(TutorialProgressEvent gameEvent)
        {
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
            this.activesTutorialsID.Add(tutorial.id);
            GlobalState.EventService.Dispatch(new ShowTutorialEvent(tutorial.id, tutorial.disableLoadingOverlay));
        }

        /// <summary>
        /// Shows the step's object, whether this service or another part of the game asked for it.
        /// </summary>
        private void OnShowTutorial(ShowTutorialEvent gameEvent)
        {
            TutorialConfig.TutorialData tutorial = this.GetTutorialByID(gameEvent.id);
            if (tutorial == null || this.shown.ContainsKey(tutorial.id))
            {
                return;
            }
            this.activesTutorialsID.Add(tutorial.id);
            this.TutorialStep = tutorial.step;
            GameObject prefab = GlobalState.AssetService.LoadAsset<GameObject>(ResourcesAssets.TUTORIALS + tutorial.id);
            this.shown[tutorial.id] = prefab != null ? Instantiate(prefab) : null;
        }

        /// <summary>
        /// A step ends when its object is destroyed, by itself or with its scene.
        /// </summary>
        private void Update()
        {
            foreach (string id in new List<string>(this.activesTutorialsID))
            {
                GameObject instance;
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
            TutorialConfig.RewardList rewards = this.config.rewardLists.Find(r => r.id == tutorial.reward);
            if (!string.IsNullOrEmpty(tutorial.reward) && rewards != null)
            {
                foreach (TutorialConfig.Reward reward in rewards.rewards)
                {
                    GlobalState.Instance.Services.Get<RewardService>().Create(reward.item).Apply(reward.count);
                }
            }
            GlobalState.EventService.Dispatch(new TutorialCompleteEvent());
            GlobalState.EventService.Dispatch(new TutorialProgressEvent(TutorialTrigger.TutorialComplete, tutorial.id));
        }

        private bool IsComplete(TutorialConfig.TutorialData tutorial)
        {
            State.Tutorials tutorials = GlobalState.User.tutorials;
            return !tutorials.forceTutorials && tutorials.IsComplete(tutorial.id);
        }

        private static bool LevelMatches(TutorialConfig.TutorialData tutorial, long level)
        {
            ComparerType comparer = tutorial.levelComparer;
            return ((comparer & ComparerType.Lesser) != 0 && level < tutorial.level)
                || ((comparer & ComparerType.Equals) != 0 && level == tutorial.level)
                || ((comparer & ComparerType.Greater) != 0 && level > tutorial.level);
        }
    }
}
