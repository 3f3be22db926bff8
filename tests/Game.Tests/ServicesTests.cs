/*
 * Checks single game services in a running engine: localized text lookup, sound playback gated by
 * the user's effects setting, the popup and input blockade a slide-out holds, main popups queued
 * behind an aux popup, the initializer's phase order across dependencies, and tutorials that fire
 * once per player. Most tests start the engine and, where user data is needed, wait until
 * GlobalState.User exists. Step records initializer phases in a static list that every instance
 * shares, so the test clears it before use.
 */
using System.Collections.Generic;
using FTUE;
using Localization;
using Sound;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public sealed class ServicesTests
    {
        /// <summary>
        /// Waits until the user is loaded, because settings, popups and tutorials read
        /// GlobalState.User.
        /// </summary>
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
            // A key with no entry falls back to showing the key itself.
            text.SetLocalizedText("no_such_key");
            Assert.Equal("no_such_key", text.text);
        }

        [Fact]
        public void SoundEventPlaysOnAnAudioSourceUnlessEffectsAreOff()
        {
            StartWithUser();
            var clip = new AudioClip();
            PlaySoundEvent.Dispatch(clip);
            // The clip has to be playing on one of the AudioSource components on
            // GlobalState.Instance.
            Assert.Contains(GlobalState.Instance.GetComponents<AudioSource>(), s => s.clip == clip && s.isPlaying);

            // With effects turned off, a dispatched clip is put on no source at all.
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
            // A slide-out blocks popups and input but leaves scene changes free.
            Assert.False(GlobalState.Blockade.IsBlocked(Registry.BlockadeType.SceneChange));

            Object.Destroy(slideout.gameObject);
            // One frame after the destroy, the popup block is lifted and PopupsUnblocked fires
            // exactly once.
            Player.Frame();
            Assert.False(GlobalState.Blockade.PopupsBlocked);
            Assert.Equal(1, unblocked);
        }

        [Fact]
        public void AMainPopupEnqueuedWhileAnAuxPopupShowsIsShownWhenTheAuxCloses()
        {
            StartWithUser();
            Service.PopupService popups = GlobalState.PopupService;
            popups.EnqueueAux(new UI.Popup.GenericPopupConfig { title = "aux" });
            Player.Run(2);
            Assert.Equal("aux", popups.CurrentPopup.Config.title);
            // The main popup is enqueued while the aux popup is still open, so it has to wait.
            popups.Enqueue(new UI.Popup.GenericPopupConfig { title = "main" });

            popups.CurrentPopup.Close();
            Player.Run(2);
            // After the aux closes, the main popup shows and its object is active.
            Assert.Equal("main", popups.CurrentPopup?.Config.title);
            Assert.True(popups.CurrentPopup.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Step records each initializer phase as "phase name" in Calls. Calls is static and shared
        /// by every instance.
        /// </summary>
        private sealed class Step : InitializableBehaviour
        {
            public static readonly List<string> Calls = new List<string>();
            public Initializable dependency;

            public override void Start()
            {
                // With a dependency set, the step registers to wait for it instead of running the
                // base start.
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
            // B is created before A, yet A has to run each phase first.
            b.dependency = new GameObject("A").AddComponent<Step>();
            Player.Frame();
            // Every pre-initialize runs before any initialize, and every initialize runs before
            // any post-initialize. Within each phase, A comes before B.
            Assert.Equal(new[] { "pre A", "pre B", "init A", "init B", "post A", "post B" }, Step.Calls);
        }

        [Fact]
        public void LevelStartAndOutOfMovesTutorialsShowOnceInPlayAndNotOnReplay()
        {
            StartWithUser();
            // A tutorial config of one's own: a step at level 1's start and one when it runs out of moves.
            GlobalState.TutorialService.Tutorials.Add(new TutorialConfig.TutorialData { id = "level_start", trigger = TutorialTrigger.LevelStart, level = 1 });
            GlobalState.TutorialService.Tutorials.Add(new TutorialConfig.TutorialData { id = "out_of_moves", trigger = TutorialTrigger.OutOfMoves, level = 1 });
            var shown = new List<string>();
            int completed = 0;
            GlobalState.EventService.Persistent.AddEventHandler<ShowTutorialEvent>(e => shown.Add(e.id));
            GlobalState.EventService.Persistent.AddEventHandler<TutorialCompleteEvent>(() => completed++);
            TestEngine.GiveLoadingScreen();

            // The second pass is the retry of the same level, where neither tutorial may show
            // again.
            for (int play = 0; play < 2; play++)
            {
                Level level = TestEngine.BuildLevelScene();
                // The level-start tutorial is active only on the first play.
                Assert.Equal(play == 0, GlobalState.TutorialService.TutorialActive);
                // The step's object closes itself when the player is done with it.
                Object.Destroy(GameObject.Find("level_start(Clone)"));
                // With one bubble left, a single shot runs the level out of moves and triggers the
                // out-of-moves tutorial.
                Level.levelState.remainingBubbles = 1;
                TestEngine.Shoot(level, BubbleType.Green, 0, 0);
                Object.Destroy(GameObject.Find("out_of_moves(Clone)"));
                // Turning down more moves loses; the lose popup's retry plays the level again.
                GlobalState.PopupService.CurrentPopup.Close();
                Player.Run(2);
                GlobalState.PopupService.CurrentPopup.Affirmative();
                Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Level", 100));
            }
            // Over two plays, each tutorial was shown once and completed once, and out_of_moves is
            // saved as complete.
            Assert.Equal(new[] { "level_start", "out_of_moves" }, shown);
            Assert.Equal(2, completed);
            Assert.True(GlobalState.User.tutorials.IsComplete("out_of_moves"));
        }
    }
}
