using System.Collections.Generic;
using FTUE;
using Localization;
using Sound;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public sealed class ServicesTests
    {
        private static void StartWithUser()
        {
            TestEngine.Start();
            Assert.True(Player.RunUntil(() => GlobalState.User != null, 600));
        }

        [Fact]
        public void LocalizedTextShowsTheKeysTextAndAMissingKeyShowsTheKey()
        {
            TestEngine.Start();
            // A scene would hold this text on a popup.
            var text = new GameObject("Title").AddComponent<LocalizedText>();
            text.SetLocalizedText("popup_inbox_title");
            Assert.Equal("Inbox", text.text);
            text.SetLocalizedText("no_such_key");
            Assert.Equal("no_such_key", text.text);
        }

        [Fact]
        public void SoundEventPlaysOnAnAudioSourceUnlessEffectsAreOff()
        {
            StartWithUser();
            var clip = new AudioClip();
            PlaySoundEvent.Dispatch(clip);
            Assert.Contains(GlobalState.Instance.GetComponents<AudioSource>(), s => s.clip == clip && s.isPlaying);

            GlobalState.User.settings.sfxOn = false;
            var quiet = new AudioClip();
            PlaySoundEvent.Dispatch(quiet);
            Assert.DoesNotContain(GlobalState.Instance.GetComponents<AudioSource>(), s => s.clip == quiet);
        }

        [Fact]
        public void SlideoutBlocksPopupsUntilItIsGone()
        {
            TestEngine.Start();
            int unblocked = 0;
            GlobalState.EventService.Persistent.AddEventHandler<Registry.BlockadeEvent.PopupsUnblocked>(() => unblocked++);
            // A level would create the slide-out from its prefab.
            var slideout = new GameObject("Slideout").AddComponent<Slideout.SlideoutInstance>();
            Player.Frame();
            Assert.True(GlobalState.Blockade.IsBlocked(Registry.BlockadeType.Popups));
            Assert.True(GlobalState.Blockade.InputBlocked);
            Assert.False(GlobalState.Blockade.IsBlocked(Registry.BlockadeType.SceneChange));

            Object.Destroy(slideout.gameObject);
            Player.Frame();
            Assert.False(GlobalState.Blockade.PopupsBlocked);
            Assert.Equal(1, unblocked);
        }

        private sealed class Step : InitializableBehaviour
        {
            public static readonly List<string> Calls = new List<string>();
            public Initializable dependency;

            public override void Start()
            {
                if (this.dependency != null)
                {
                    this.RegisterForInitialization(this.dependency);
                }
                else
                {
                    base.Start();
                }
            }

            public override void PreInitialize() { Calls.Add("pre " + this.name); }
            public override void Initialize() { Calls.Add("init " + this.name); }
            public override void PostInitialize() { Calls.Add("post " + this.name); }
        }

        [Fact]
        public void InitializerRunsEachTargetAfterItsDependencies()
        {
            TestEngine.Start();
            Step.Calls.Clear();
            // Started first, B waits for A, which starts later.
            var b = new GameObject("B").AddComponent<Step>();
            b.dependency = new GameObject("A").AddComponent<Step>();
            Player.Frame();
            Assert.Equal(new[] { "pre A", "pre B", "init A", "init B", "post A", "post B" }, Step.Calls);
        }

        [Fact]
        public void TutorialShowsOnItsEventOnceAndIsKeptComplete()
        {
            StartWithUser();
            var shown = new List<string>();
            int completed = 0;
            GlobalState.EventService.Persistent.AddEventHandler<ShowTutorialEvent>(e => shown.Add(e.id));
            GlobalState.EventService.Persistent.AddEventHandler<TutorialCompleteEvent>(() => completed++);

            GlobalState.EventService.Dispatch(new TutorialProgressEvent(TutorialTrigger.PreLevelPopup, 2));
            Assert.Empty(shown);
            GlobalState.EventService.Dispatch(new TutorialProgressEvent(TutorialTrigger.PreLevelPopup, 1));
            GlobalState.EventService.Dispatch(new TutorialProgressEvent(TutorialTrigger.PreLevelPopup, 1));
            Assert.Equal(new[] { "prelevel_boosters" }, shown);
            Assert.True(GlobalState.TutorialService.TutorialActive);

            // The step's object closes itself when the player is done with it.
            Object.Destroy(GameObject.Find("prelevel_boosters(Clone)"));
            Player.Run(2);
            Assert.True(GlobalState.User.tutorials.IsComplete("prelevel_boosters"));
            Assert.Equal(1, completed);
            // The step chained to it follows.
            Assert.Equal(new[] { "prelevel_boosters", "prelevel_boosters_done" }, shown);

            GlobalState.EventService.Dispatch(new TutorialProgressEvent(TutorialTrigger.PreLevelPopup, 1));
            Assert.Equal(2, shown.Count);
        }
    }
}
