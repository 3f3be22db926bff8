/*
 * Builds in code the objects that special bubbles, power-up meters, boosters, obstacles, the boss
 * and the tutorials need, then drives them with game events and frame steps and checks state,
 * coins and counters. Each helper creates objects, fills their serialized fields by reflection
 * through Wire or TestEngine.SetField, and only then activates them or runs a frame, so Awake and
 * Start see the filled values. Most cases first call TestEngine.Start, StartWithUser or
 * EnterLevel, which prepare GlobalState. Handlers added to GlobalState.EventService write into
 * local counters and lists that the asserts read. Player.Frame, Run and RunUntil move time on, and
 * every RunUntil result is asserted true within its frame limit.
 */
using System.Collections.Generic;
using System.Reflection;
using Caldevan.BossMode;
using Model;
using Modifiers;
using PowerUps;
using Reaction;
using Sequence;
using UI.Popup;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Special bubbles, modifiers and the boss. No scene or prefab files exist, so each test builds
    /// the objects the prefab would hold (a bubble from the bubble factory, the obstacle's child).
    /// </summary>
    public sealed class SpecialsTests
    {
        /// <summary>
        /// Records the count passed to SetTurnCount, so the modifier-factory case can see whether a
        /// turn-counter component on the view was found and called, and with what value.
        /// </summary>
        private sealed class TurnCounterProbe : MonoBehaviour, ITurnCounter
        {
            /// <summary>
            /// -1 marks "never set", so it differs from any count a modifier could pass, zero
            /// included.
            /// </summary>
            public int turns = -1;

            public void SetTurnCount(int count)
            {
                this.turns = count;
            }
        }

        /// <summary>
        /// The factory builds the view from the data, and the model is read back from data.model
        /// afterwards. Every bubble made here is blue at cell (0,0); callers that need another
        /// place move the view's transform.
        /// </summary>
        private static Bubble CreateBubble(out GameObject view)
        {
            var data = new BubbleData(0, 0, BubbleType.Blue);
            view = BubbleFactory.GetFactory().Create(data);
            return data.model;
        }

        /// <summary>
        /// Gives each named serialized field what the prefab would hold: a child object for a
        /// GameObject field, a child carrying the component for a component field.
        /// </summary>
        private static void Wire(Component owner, params string[] names)
        {
            foreach (string name in names)
            {
                // Looks the serialized field up by name on the owner's runtime type, so private
                // fields declared on the component's own class can be reached.
                FieldInfo field = TestEngine.FindField(owner.GetType(), name);
                // The child takes the field's name, so a later transform.Find(name) reaches it;
                // CreateRainbowBooster relies on this for "infiniteIcon".
                var child = new GameObject(name);
                // worldPositionStays false keeps the child's local position at zero, so it sits
                // exactly on the owner.
                child.transform.SetParent(owner.transform, false);
                // A GameObject field takes the child itself; every other field type is treated as
                // a component type.
                if (field.FieldType == typeof(GameObject))
                {
                    field.SetValue(owner, child);
                }
                else
                {
                    // For these two field types a ParticleSystem and its renderer go on the child
                    // first. For a ParticleSystem field, the GetComponent below then returns the
                    // system just added rather than adding a second one.
                    if (field.FieldType == typeof(UnityCore.VFX.ParticleMutatorListener) || field.FieldType == typeof(ParticleSystem))
                    {
                        child.AddComponent<ParticleSystem>();
                        child.AddComponent<ParticleSystemRenderer>();
                    }
                    // GetComponent comes first, so a component already on the child is reused;
                    // AddComponent runs only when none exists.
                    field.SetValue(owner, child.GetComponent(field.FieldType) ?? child.AddComponent(field.FieldType));
                }
            }
        }


        /// <summary>
        /// The blue kid's power-up button as the Level scene holds it: the button, its appearance
        /// and the appearance's parts. Max is the meter's size, set before Start.
        /// </summary>
        private static PowerUpButton CreatePowerUpButton()
        {
            // Built on a new, active object, so Awake on each component runs as it is added.
            PowerUpButton button = BuildPowerUpButton(new GameObject("PowerUpButtonBlue"));
            // Set between Awake and the first frame, so Start already sees a meter size of 1.
            button.Max = 1;
            // One frame lets Start run, so the button is fully set up before the caller uses it.
            Player.Frame();
            return button;
        }

        /// <summary>
        /// What the blue kid's button prefab holds, on the given object.
        /// </summary>
        private static PowerUpButton BuildPowerUpButton(GameObject buttonObject)
        {
            // Also used on a loaded asset (the level-one case), where no Awake runs and the
            // components become part of the prefab that the populator copies.
            buttonObject.AddComponent<Animator>();
            var appearance = buttonObject.AddComponent<PowerUpButtonAppearance>();
            Wire(appearance, "filledIcon", "fillImage", "fillParticleTrail", "mutatorListener");
            // Linear from 0 to 10 over the curve's 0..1 range, for example 5 at 0.5.
            TestEngine.SetField(appearance, "drainParticleAmount", AnimationCurve.Linear(0, 0, 1, 10));
            // The hide curve falls from 1 to 0 and the show curve below rises from 0 to 1, both
            // over 0..1.
            TestEngine.SetField(appearance, "hideCurve", AnimationCurve.Linear(0, 1, 1, 0));
            TestEngine.SetField(appearance, "showCurve", AnimationCurve.Linear(0, 0, 1, 1));
            // A fresh event with no listeners.
            TestEngine.SetField(appearance, "onPowerUpDrainEvent", new UnityEngine.Events.UnityEvent());
            // Added after the appearance is wired. On an active object Unity runs Awake inside
            // AddComponent, so the appearance and its fields are already in place at that point.
            var button = buttonObject.AddComponent<PowerUpButton>();
            TestEngine.SetField(button, "color", BubbleColor.Blue);
            TestEngine.SetField(button, "bubbleType", BubbleType.Blue);
            // A blank combo definition. Cases that need shots or combinations read it back through
            // the "definition" field and fill it there.
            TestEngine.SetField(button, "definition", ScriptableObject.CreateInstance<PowerUpComboDefinition>());
            return button;
        }

        /// <summary>
        /// The fill popup's prefab: the popup with its texts, images and buttons, and the top bar
        /// whose coin animation confirms the purchase.
        /// </summary>
        private static void GiveFillPowerPrefab()
        {
            var prefab = new GameObject("FillPowerPopup");
            var popup = prefab.AddComponent<FillPowerPopup>();
            Wire(popup, "titleText", "descriptionText", "buyCostText", "bottomText", "topImage", "middleImage",
                "backlightImage", "headerParticle", "purchaseButton", "closeButton");
            // Six keys and six colours in the same order, one pair per kid colour.
            TestEngine.SetField(popup, "assetNameKeys", new List<string> { "red", "blue", "green", "yellow", "purple", "pink" });
            TestEngine.SetField(popup, "characterColors", new List<Color> { Color.red, Color.blue, Color.green, Color.yellow, Color.magenta, Color.white });
            // The top bar sits under the popup prefab, so the shown popup's copy can be found with
            // GetComponentInChildren and its CoinSpendComplete called.
            var topBar = new GameObject("TopBar", typeof(RectTransform), typeof(Animator));
            topBar.transform.SetParent(prefab.transform, false);
            topBar.AddComponent<TopBar>();
            // Registers the prefab for FillPower popups. DefaultStore gets a bare Popup below, so
            // the store opened when coins are short has a prefab to show.
            TestEngine.GivePopupPrefab(PopupType.FillPower, prefab);
            TestEngine.GivePopupPrefab<Popup>(PopupType.DefaultStore);
        }

        /// <summary>
        /// An in-level booster button as its prefab holds it: the toggle (whose taps reach the
        /// button), its animator, icon and count text, the booster factory holding the booster's
        /// definition, and onActivate calling Activate. Inactive until the caller has set it up.
        /// </summary>
        private static T CreateBoosterButton<T>(Model.Boosters.BoosterType type, string name, Transform parent) where T : Booster.BaseBooster
        {
            // One definition with this type and name, held by a factory of its own; the
            // booster-hint case later reads it back as Definitions[0].
            var definition = ScriptableObject.CreateInstance<Model.Boosters.BoosterDefinition>();
            TestEngine.SetField(definition, "type", type);
            TestEngine.SetField(definition, "boosterName", name);
            var factory = ScriptableObject.CreateInstance<Model.Boosters.BoosterFactory>();
            TestEngine.SetField(factory, "definitions", new[] { definition });
            // Kept inactive from the start, so neither the toggle nor the booster runs Awake or
            // OnEnable until the caller has filled every field and activates it.
            var buttonObject = new GameObject(name + "BoosterButton", typeof(RectTransform));
            buttonObject.SetActive(false);
            buttonObject.transform.SetParent(parent, false);
            // The toggle comes before the booster, so it already exists when the toggle field is
            // set below.
            var toggle = buttonObject.AddComponent<UnityEngine.UI.Toggle>();
            T button = buttonObject.AddComponent<T>();
            // "textUpdater" is a component field, so Wire adds a child carrying a
            // BoostersTextUpdater, which the next line finds.
            Wire(button, "animator", "icon", "textUpdater");
            // includeInactive is true because the whole hierarchy is still inactive, and
            // GetComponentInChildren without it would miss the updater.
            var updater = button.GetComponentInChildren<BoostersTextUpdater>(true);
            Wire(updater, "buyButton", "boosterCountDisplay");
            // A list with one empty string as its only entry.
            TestEngine.SetField(updater, "fields", new List<string> { string.Empty });
            TestEngine.SetField(button, "toggle", toggle);
            TestEngine.SetField(button, "boosterFactory", factory);
            TestEngine.SetField(button, "boosterType", type);
            var onActivate = new UnityEngine.Events.UnityEvent();
            // onActivate calls Activate, so anything that invokes the event (such as confirming
            // the booster's popup) activates the booster.
            onActivate.AddListener(button.Activate);
            TestEngine.SetField(button, "onActivate", onActivate);
            // Setting the toggle's isOn in a case raises onValueChanged, which calls the booster's
            // Toggle with the new value.
            toggle.onValueChanged.AddListener(button.Toggle);
            return button;
        }

        /// <summary>
        /// A booster button that changes the next shot, as the Level scene holds it: the button
        /// (see CreateBoosterButton) with its overlay, shot bubble and input blocker, and the booster
        /// bar holding the scene's aim line.
        /// </summary>
        private static T CreateShotBooster<T>(Model.Boosters.BoosterType type, string name, ShotModifierType modifierType, BubbleType shot, GameObject overlay) where T : Booster.InGameBoosterButton
        {
            // The populator's object stays inactive, so its Awake and Start never run; here it
            // only carries the aim line for the button.
            var populatorObject = new GameObject("BoosterButtons");
            populatorObject.SetActive(false);
            var populator = populatorObject.AddComponent<UI.BoosterButtonPopulator>();
            // The aim line found in the current scene, or null if none has been built yet; callers
            // enter a level first.
            populator.aimLine = Object.FindObjectOfType<AimLine>();
            // Created with no parent, at the scene root.
            T button = CreateBoosterButton<T>(type, name, null);
            Wire(button, "inputBlocker");
            TestEngine.SetField(button, "modifierType", modifierType);
            TestEngine.SetField(button, "overlay", overlay);
            // The shooter definition the booster puts on the next shot, taken from the bubble
            // factory for the given bubble type.
            TestEngine.SetField(button, "shooterDefinition", BubbleFactory.GetFactory().GetDefinition(shot));
            // Gives the button its populator; cases reach the aim line through
            // button.boosterButtonPopulator.aimLine. The returned button is still inactive.
            button.SetBoosterButtonPopulator(populator);
            return button;
        }

        /// <summary>
        /// The fireworks booster's button, with its overlay and display prefabs under an inactive
        /// holder, as assets that never run themselves.
        /// </summary>
        private static Booster.InGameBoosterButton CreateFireworksButton(PowerUpComboDefinition fireworks)
        {
            // The display and overlay live under this inactive holder. The overlay is handed to
            // the button, and the settling case later finds a FireworksTrigger under the loaded
            // shot.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var display = new GameObject("FireworksDisplay");
            display.transform.SetParent(prefabs.transform, false);
            display.AddComponent<Animator>();
            var overlay = new GameObject("FireworksOverlay");
            overlay.transform.SetParent(prefabs.transform, false);
            var trigger = overlay.AddComponent<Booster.FireworksTrigger>();
            TestEngine.SetField(trigger, "fireworksDisplay", display);
            TestEngine.SetField(trigger, "definition", fireworks);
            var button = CreateShotBooster<Booster.InGameBoosterButton>(Model.Boosters.BoosterType.Fireworks, StringConstants.Boosters.FIREWORKS,
                ShotModifierType.FireworksBooster, BubbleType.Fireworks, overlay);
            // Activated only after CreateShotBooster has set every field.
            button.gameObject.SetActive(true);
            return button;
        }

        /// <summary>
        /// The popup that confirms using a booster in the level, as its prefab holds it.
        /// </summary>
        private static void GiveActivateBoosterPrefab()
        {
            var prefab = new GameObject("ActivateBoosterPopup");
            // The popup component and its three wired parts are all that the confirming cases use.
            Wire(prefab.AddComponent<ActivateBoosterPopup>(), "titleText", "descriptionText", "topImage");
            TestEngine.GivePopupPrefab(PopupType.ActivateBooster, prefab);
        }

        [Fact]
        public void LevelOneGetsItsKidsButtonsWhoseMetersChargeFromMatchesOfTheirColour()
        {
            // StartWithUser prepares a user with no level loaded yet, so the handlers below are in
            // place before the level scene is built.
            TestEngine.StartWithUser();
            // The Level scene's populator holds the kids' button prefabs (art): here the blue kid's.
            PowerUpButton prefab = BuildPowerUpButton(Resources.Load<GameObject>("TestPrefabs/PowerUpButtonBlue"));
            // BuildLevelScene raises PreLevelLoadedEvent while it loads. This handler then points
            // the scene's populator at the one prefab, before any button is made from it.
            GlobalState.EventService.AddEventHandler<PreLevelLoadedEvent>(() =>
                TestEngine.SetField(Object.FindObjectOfType<PowerUpButtonPopulator>(), "buttonPrefabs", new[] { prefab }));
            var created = new List<GameObject>();
            // Each PowerUpCreatedEvent adds its button object, and Assert.Single below requires
            // exactly one.
            GlobalState.EventService.AddEventHandler<PowerUpCreatedEvent>(e => created.Add(e.button));
            int activations = 0;
            GlobalState.EventService.AddEventHandler<ActivatePowerUpEvent>(() => activations++);
            Level level = TestEngine.BuildLevelScene();

            PowerUpButton button = Assert.Single(created).GetComponent<PowerUpButton>();
            Assert.True(button.gameObject.activeInHierarchy);
            // Reads the button's private "logic" field by reflection, and requires it to be a
            // NewPowerUpLogic, whose Progress the asserts read.
            var logic = Assert.IsType<NewPowerUpLogic>(TestEngine.FindField(typeof(PowerUpButton), "logic").GetValue(button));

            // Level 1 holds 14 blues. Yellows popped leave the blue meter empty; the blue shot at
            // (0,4) pops the four blues above it, each a 14th, and itself, a shot, a tenth of that.
            TestEngine.Shoot(level, BubbleType.Yellow, 3, 4);
            // 13 + 1 - 5 = 9: the yellow total after the shot adds one yellow and the match
            // removes five.
            Assert.Equal(13 + 1 - 5, Level.levelState.overallTypeTotals[BubbleType.Yellow]);
            Assert.Equal(0f, logic.Progress);
            TestEngine.Shoot(level, BubbleType.Blue, 0, 4);
            // Each of the four blues adds 1/14 and the shot adds a tenth of that, 0.1/14, giving
            // 4.1/14 ≈ 0.2929, compared to 4 decimal places.
            Assert.Equal(4.1f / 14, logic.Progress, 4);
            // The level is still running, so the power-up events below are still handled.
            Assert.False(level.Goal.Complete);

            // Full (here by the jar's fill), the created kid activates.
            GlobalState.EventService.Dispatch(new PowerUpFillEvent(BubbleColor.Blue));
            button.Activate();
            Assert.Equal(1, activations);
        }

        [Fact]
        public void AFullPowerUpMeterActivatesAndAnEmptyOneSellsTheFill()
        {
            // EnterLevel returns the level, which is not needed here; the button works against the
            // level state it set up.
            TestEngine.EnterLevel();
            GiveFillPowerPrefab();
            PowerUpButton button = CreatePowerUpButton();
            FillPowerPopup shown = null;
            // Keeps only the first FillPowerPopup seen; the ?? stops later popups from replacing
            // it. It is reset to null below to catch the second one.
            GlobalState.EventService.AddEventHandler<PopupDisplayedEvent>(e => shown = shown ?? e.Popup as FillPowerPopup);
            int activations = 0;
            GlobalState.EventService.AddEventHandler<ActivatePowerUpEvent>(() => activations++);
            // With cost + 10 coins, one fill can be bought, leaving exactly 10, and the second
            // attempt has 10 coins.
            int cost = GlobalState.Instance.Config.purchasables.powerUpCost;
            GlobalState.User.purchasables.coins.quantity = cost + 10;

            button.Activate();
            // Two frames let the popup queue show the fill popup that the empty meter asked for,
            // so no ActivatePowerUpEvent is raised.
            Player.Run(2);
            Assert.Equal(0, activations);
            Assert.NotNull(shown);

            shown.BuyPowerFill();
            // Worked: cost + 10 coins minus the cost of one fill leaves 10.
            Assert.Equal(10, GlobalState.User.purchasables.coins.quantity);
            // The top bar's coin animation ends with this animation event.
            shown.GetComponentInChildren<TopBar>().CoinSpendComplete();
            // Gives the meter's fill time to finish before Activate is tried again.
            Player.Run(200);
            button.Activate();
            Assert.Equal(1, activations);

            // Spent: the meter is empty again, and with too few coins the popup opens the store.
            shown = null;
            button.Activate();
            Player.Run(2);
            Assert.Equal(1, activations);
            // Coins stay at 10, so the second purchase did not go through.
            shown.BuyPowerFill();
            Assert.Equal(10, GlobalState.User.purchasables.coins.quantity);
            // Either result is accepted: the store popup may still be queued or already current.
            Assert.True(GlobalState.PopupService.Exists(PopupType.DefaultStore) || GlobalState.PopupService.CurrentPopup.Config.Type == PopupType.DefaultStore);
        }

        [Fact]
        public void AnActivatedPowerUpFiresItsCombosShooterForItsShotsAndIsApplied()
        {
            Level level = TestEngine.EnterLevel();
            PowerUpButton button = CreatePowerUpButton();
            // The blue kid's combo as its asset would hold it: two shots of the blue power-up bubble.
            var combo = (PowerUpComboDefinition)TestEngine.FindField(typeof(PowerUpButton), "definition").GetValue(button);
            TestEngine.SetField(combo, "type", PowerUpType.Blue);
            TestEngine.SetField(combo, "shooterDefinition", BubbleFactory.GetFactory().GetDefinition(BubbleType.PowerUpBlue));
            TestEngine.SetField(combo, "numShots", 2);
            var restriction = new Questing.Restrictions.PowerUpRestriction();
            // Restarted before the power-up is used, so Pass at the end checks only this
            // activation.
            restriction.Restart();
            var fired = new List<BubbleType>();
            // Records the model type of each fired bubble, in firing order.
            GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(e => fired.Add(e.bubble.GetComponent<BubbleModelBehaviour>().Model.type));
            var applied = new List<string>();
            GlobalState.EventService.AddEventHandler<PowerUpAppliedEvent>(e => applied.Add(e.Type.ToString()));
            // The prepare-for-return event adds "used" after the applied entries, so the count of
            // 3 below means two applications and the return.
            GlobalState.EventService.AddEventHandler<PowerUpPrepareForReturnEvent>(() => applied.Add("used"));
            // Fills the blue meter first, so Activate below applies the power-up rather than
            // opening the fill popup.
            GlobalState.EventService.Dispatch(new PowerUpFillEvent(BubbleColor.Blue));

            button.Activate();
            // Activate puts a bubble from the combo's shooter definition on the aim line at once,
            // before any frame runs.
            Assert.Equal(BubbleType.PowerUpBlue, Object.FindObjectOfType<AimLine>().shooterBubble.GetComponent<BubbleModelBehaviour>().Model.type);
            // AutoPlayer aims and fires for as long as it stays on the level.
            level.gameObject.AddComponent<AutoPlayer>();

            // Waits until 3 entries or 2000 frames, whichever comes first.
            Assert.True(Player.RunUntil(() => applied.Count == 3, 2000));
            // numShots is 2, so exactly two power-up bubbles were fired.
            Assert.Equal(new[] { BubbleType.PowerUpBlue, BubbleType.PowerUpBlue }, fired);
            Assert.Equal(new[] { "Blue", "Blue", "used" }, applied);
            Assert.True(restriction.Pass(null, 1));
        }

        [Fact]
        public void ASecondKidsPowerUpActivatedBeforeTheShotJoinsTheFirstIntoTheirCombination()
        {
            Level level = TestEngine.EnterLevel();
            PowerUpButton blue = CreatePowerUpButton();
            // A second blue button, changed to yellow after its Start has already run; only its
            // colour field changes.
            PowerUpButton yellow = CreatePowerUpButton();
            TestEngine.SetField(yellow, "color", BubbleColor.Yellow);
            // The assets: the blue power-up names the blue-yellow combo as its join with yellow.
            var blueYellow = ScriptableObject.CreateInstance<PowerUpComboDefinition>();
            TestEngine.SetField(blueYellow, "type", PowerUpType.BlueYellow);
            // A definition carrying both colours, so Assert.Same below can tell it apart from the
            // plain blue shooter.
            BubbleDefinition comboShooter = BubbleDefinition.Create(BubbleType.PowerUpBlue, BubbleColor.Blue | BubbleColor.Yellow, null);
            TestEngine.SetField(blueYellow, "shooterDefinition", comboShooter);
            // The join: yellow with this (blue) power-up results in the blue-yellow combo.
            var join = new PowerUpComboDefinition.CombinationInfo();
            TestEngine.SetField(join, "color", BubbleColor.Yellow);
            TestEngine.SetField(join, "result", blueYellow);
            var combo = (PowerUpComboDefinition)TestEngine.FindField(typeof(PowerUpButton), "definition").GetValue(blue);
            TestEngine.SetField(combo, "shooterDefinition", BubbleFactory.GetFactory().GetDefinition(BubbleType.PowerUpBlue));
            // Only the blue button's definition names the join; the yellow button's definition
            // stays blank.
            TestEngine.SetField(combo, "combinations", new[] { join });
            var applied = new List<PowerUpType>();
            GlobalState.EventService.AddEventHandler<PowerUpAppliedEvent>(e => applied.Add(e.Type));
            // Both meters are filled, so both Activate calls apply their power-ups.
            GlobalState.EventService.Dispatch(new PowerUpFillEvent(BubbleColor.Blue));
            GlobalState.EventService.Dispatch(new PowerUpFillEvent(BubbleColor.Yellow));

            blue.Activate();
            yellow.Activate();
            // Activating yellow while blue is loaded replaces the shot with the combo's shooter;
            // Assert.Same checks it is the same definition object.
            Assert.Same(comboShooter, Object.FindObjectOfType<AimLine>().shooterBubble.GetComponent<BubbleModelBehaviour>().Model.definition);
            level.gameObject.AddComponent<AutoPlayer>();

            // Only one application is expected, the combination, not one per kid.
            Assert.True(Player.RunUntil(() => applied.Count == 1, 2000));
            Assert.Equal(PowerUpType.BlueYellow, applied[0]);
            // No bubble in the scene still uses the plain blue shooter, so the single-kid shot was
            // removed, not fired.
            Assert.DoesNotContain(Object.FindObjectsOfType<BubbleModelBehaviour>(), view => view.Model.definition == combo.ShooterDefinition);
        }

        [Fact]
        public void AWhirlwindAtZeroDrainsThePowerUp()
        {
            Level level = TestEngine.EnterLevel();
            GiveFillPowerPrefab();
            PowerUpButton button = CreatePowerUpButton();
            // The meter starts full, so the whirlwind has something to drain.
            GlobalState.EventService.Dispatch(new PowerUpFillEvent(BubbleColor.Blue));
            int activations = 0;
            GlobalState.EventService.AddEventHandler<ActivatePowerUpEvent>(() => activations++);
            // The whirlwind obstacle as its prefab holds it, riding on a board bubble.
            Bubble bubble = level.Loader.bubbleMap[BubbleData.GetKey(7, 3)].model;
            GameObject view = bubble.gameObject;
            var whirlwind = view.AddComponent<WhirlwindObstacle>();
            Wire(whirlwind, "attachedAnimator", "textField", "gravityWell");
            whirlwind.SetModel(bubble);
            // A count of 1, so the round below takes it to zero.
            whirlwind.SetTurnCount(1);
            Player.Frame();

            // The events of one round in the order a round raises them: a shot, the whirlwind's
            // end-of-round phase, its sequence item finishing, then the next bubble.
            GlobalState.EventService.Dispatch(new BubbleFiredEvent(null));
            EndOfRoundPhaseEvent.Dispatch(EndOfRoundActivity.Whirlwind);
            GlobalState.EventService.Dispatch(new SequenceItemCompleteEvent(view));
            GlobalState.EventService.Dispatch(new ReadyForNextBubbleEvent());
            // Frames for the drain to run its course.
            Player.Run(10);

            button.Activate();
            Player.Run(2);
            Assert.Equal(0, activations);
            // With the meter drained, Activate opens the fill popup instead of activating.
            Assert.IsType<FillPowerPopup>(GlobalState.PopupService.CurrentPopup);
        }

        [Fact]
        public void LoadingABubbleRunsTheModifierNamedByItsAttribute()
        {
            TestEngine.Start();
            var data = new BubbleData(0, 0, BubbleType.Blue);
            // A turn-counter modifier whose data string is "5".
            data.modifiers = new[] { new BubbleData.ModifierData { type = BubbleModifierType.TurnCounter, data = "5" } };
            var view = new GameObject("bubble");
            var probe = view.AddComponent<TurnCounterProbe>();

            // The factory finds the modifier's component on the view and passes it the parsed
            // data; no level is given, only null.
            BubbleModifierFactory.ModifyGameObject(view, data, null);

            // The probe got 5, so the string "5" was read as the count.
            Assert.Equal(5, probe.turns);
            // Level modifiers come from the same factory; Umbrella gives an UmbrellaModifier even
            // with no level.
            Assert.IsType<UmbrellaModifier>(BubbleModifierFactory.CreateLevelModifier(LevelModifierType.Umbrella, null));
        }

        [Fact]
        public void AClosedShellIsInvincibleUntilAShotOpensIt()
        {
            TestEngine.Start();
            GameObject view;
            Bubble bubble = CreateBubble(out view);
            // The shell sits on a child of the bubble's view.
            var shellObject = new GameObject("Shell Modifier");
            shellObject.transform.SetParent(view.transform, false);
            var shell = shellObject.AddComponent<ShellEventHandler>();
            TestEngine.SetField(shell, "animator", shellObject.AddComponent<Animator>());
            // Set before the first frame, so Start reads the closed state.
            shell.initialState = ShellState.Closed;
            UnityEngine.StandIn.Player.Frame();

            // A closed shell makes its bubble invincible.
            Assert.True(bubble.IsInvincible);

            // No shot since the last switch: the shell phase leaves it closed.
            EndOfRoundPhaseEvent.Dispatch(EndOfRoundActivity.Shell);
            Assert.True(bubble.IsInvincible);

            // A firing event counts as a shot since the last switch, so the next shell phase opens
            // the shell.
            GlobalState.EventService.Dispatch(new BubbleFiringEvent(null));
            EndOfRoundPhaseEvent.Dispatch(EndOfRoundActivity.Shell);
            Assert.Equal(ShellState.Open, shell.State);
            Assert.False(bubble.IsInvincible);
        }

        [Fact]
        public void EachBossHitIsDamageAgainstItsShields()
        {
            TestEngine.Start();
            var boss = new GameObject("Boss");
            var animator = boss.AddComponent<Animator>();
            var controller = boss.AddComponent<BossController>();
            int damage = 0;
            GlobalState.EventService.AddEventHandler<DamageBossEvent>(() => damage++);

            // Health 4, then two hits.
            GlobalState.EventService.Dispatch(new SetBossHealthEvent(4));
            controller.OnBossHit();
            controller.OnBossHit();

            // One DamageBossEvent per hit.
            Assert.Equal(2, damage);
            // The animator's DamageLevel reads 2 after the two hits.
            Assert.Equal(2, animator.GetInteger("DamageLevel"));
        }

        [Fact]
        public void AFireworksBoosterPopsItsPatternAndIsSpent()
        {
            Level level = TestEngine.EnterLevel();
            // The configured bubble size, used below for the colliders and as the distance limit.
            float size = GlobalState.Instance.Config.bubbles.size;
            // What the bubble prefab holds for blasts: its tag, a hit receiver, and a solid collider
            // on the hittable layer that scans find.
            foreach (BubbleData data in level.Loader.bubbleMap.Values)
            {
                if (data.model != null && data.model.IsAlive)
                {
                    // A radius of half a bubble size, so the collider spans the bubble's width.
                    var body = data.model.gameObject.AddComponent<CircleCollider2D>();
                    body.radius = size / 2f;
                    data.model.gameObject.layer = 25;
                    data.model.gameObject.tag = "Bubble";
                    data.model.gameObject.AddComponent<BubbleHit>();
                }
            }

            // The fireworks definition as its asset would hold it: one scan group covering the
            // shot's cell and the six cells around it.
            var pattern = new List<Model.Scan.ScanBubbleLocation>();
            // Seven offsets: the centre, one to each side on the same row, and two half-step
            // offsets on the rows above and below.
            foreach (Vector2 location in new[] { new Vector2(-0.5f, -1f), new Vector2(0.5f, -1f), new Vector2(-1f, 0f), new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(-0.5f, 1f), new Vector2(0.5f, 1f) })
            {
                pattern.Add(new Model.Scan.ScanBubbleLocation(location, 0));
            }
            var group = new Model.Scan.ScanGroup(0) { BubbleLocations = pattern };
            var scan = ScriptableObject.CreateInstance<Model.Scan.PowerUpScanDefinition>();
            // A scan shape set directly as a JSON text asset.
            TestEngine.SetField(scan, "scanShapeJSON", new TextAsset("[{\"x\":-1,\"y\":-1},{\"x\":1,\"y\":1}]"));
            TestEngine.SetField(scan, "scanGroups", new[] { group });
            var fireworks = ScriptableObject.CreateInstance<PowerUpComboDefinition>();
            TestEngine.SetField(fireworks, "powerupScanDefinition", scan);
            // No explosion or death effects, so popping does not wait on any animation.
            TestEngine.SetField(fireworks, "explosionEffectType", Animation.AnimationType.None);
            TestEngine.SetField(fireworks, "deathEffectType", Animation.AnimationType.None);

            var button = CreateFireworksButton(fireworks);
            // Two owned, so using one leaves 1, as checked after the shot.
            GlobalState.User.purchasables.boosters[StringConstants.Boosters.FIREWORKS] = 2;
            Player.Frame();

            // The shot, aimed straight up at the board, and the bubbles the pattern reaches there.
            GameObject shot;
            CreateBubble(out shot);
            Aiming.ShotPath path = null;
            List<Bubble> reached = null;
            // Tries columns from 0 upward until the shot's landing cell has at least two live
            // bubbles close by, so the pattern has something to pop.
            for (int column = 0; reached == null || reached.Count < 2; column++)
            {
                // Starts the shot below the board at y -6, under the column's world x.
                shot.transform.position = new Vector3(BubbleData.GetWorldPosition(column, 0).x, -6f);
                // Traces straight up against the current occupancy, giving the cell where the shot
                // would land.
                path = Aiming.ShotPath.Trace(shot.transform.position, Vector2.up, Aiming.ShotPath.Occupancy(level.Loader));
                Vector3 cell = BubbleData.GetWorldPosition(path.CellX, path.CellY);
                reached = new List<Bubble>();
                foreach (BubbleData data in level.Loader.bubbleMap.Values)
                {
                    // Any live bubble within 1.1 bubble sizes of the landing cell counts as
                    // reached, which takes in bubbles just over one size away.
                    if (data.model != null && data.model.IsAlive && Vector2.Distance(data.model.gameObject.transform.position, cell) < size * 1.1f)
                    {
                        reached.Add(data.model);
                    }
                }
            }
            // Puts this bubble on the aim line as the current shot.
            SetShooterBubbleEvent.Dispatch(shot);

            // Turning the toggle on changes the loaded shot, so the shot below becomes a fireworks
            // bubble.
            button.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            // Fired as the aim line fires it.
            GlobalState.EventService.Dispatch(new BubbleFiringEvent(shot));
            shot.AddComponent<BubbleSnap>().Launch(path);
            GlobalState.EventService.Dispatch(new BubbleFiredEvent(shot));

            Assert.Equal(1, GlobalState.User.purchasables.boosters[StringConstants.Boosters.FIREWORKS]);
            Assert.Equal(BubbleType.Fireworks, shot.GetComponent<BubbleModelBehaviour>().Model.type);
            // Every reached bubble must be popped within 600 frames.
            Assert.True(Player.RunUntil(() => reached.TrueForAll(bubble => !bubble.IsAlive), 600));
            // At least one bubble is still alive, so the blast stayed local and did not clear the
            // board.
            Assert.Contains(level.Loader.bubbleMap.Values, data => data.model != null && data.model.IsAlive);
        }

        [Fact]
        public void AShotSettlingLeavesTheFireworksLoadedOnTheNextBubbleAlone()
        {
            Level level = TestEngine.EnterLevel();
            // A fireworks definition whose pattern reaches no cell.
            var scan = ScriptableObject.CreateInstance<Model.Scan.PowerUpScanDefinition>();
            // One scan group with no locations, so the blast pops nothing.
            TestEngine.SetField(scan, "scanGroups", new[] { new Model.Scan.ScanGroup(0) { BubbleLocations = new List<Model.Scan.ScanBubbleLocation>() } });
            var fireworks = ScriptableObject.CreateInstance<PowerUpComboDefinition>();
            TestEngine.SetField(fireworks, "powerupScanDefinition", scan);
            var button = CreateFireworksButton(fireworks);
            // One owned; it is put on the next bubble, not the one already flying.
            GlobalState.User.purchasables.boosters[StringConstants.Boosters.FIREWORKS] = 1;
            Player.Frame();

            // A shot fired; while it flies the player turns the fireworks on for the next bubble.
            Bubble fired = FireNextShot(level);
            // Removed so the next loaded bubble is not fired; its life is what is checked.
            Object.Destroy(level.GetComponent<AutoPlayer>());
            button.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            GameObject loaded = button.boosterButtonPopulator.aimLine.shooterBubble;
            // The trigger is under the loaded bubble, so turning the booster on put the fireworks
            // on it.
            Assert.NotNull(loaded.GetComponentInChildren<Booster.FireworksTrigger>());

            // The fired bubble's BubbleSnap is gone once it has settled; Unity's overloaded ==
            // also treats a destroyed component as null.
            Assert.True(Player.RunUntil(() => fired.gameObject.GetComponent<BubbleSnap>() == null, 300));
            // Extra frames after settling, in case anything set off by the landing would reach the
            // loaded bubble.
            Player.Run(10);
            // The loaded bubble is still alive: the settling shot did not set off its fireworks.
            Assert.True(loaded.GetComponent<BubbleModelBehaviour>().Model.IsAlive);
        }

        [Fact]
        public void AnAimLineBoosterConfirmedInTheLevelLengthensTheAimLineAndIsSpentByTheShot()
        {
            Level level = TestEngine.EnterLevel();
            GiveActivateBoosterPrefab();
            var aimLine = UnityEngine.Object.FindObjectOfType<AimLine>();
            // One owned, so the count reaches 0 once it is spent.
            GlobalState.User.purchasables.boosters["aimline"] = 1;
            // The button sits under the level's transform.
            var button = CreateBoosterButton<Booster.AimLineBooster>(Model.Boosters.BoosterType.SuperAim, "aimline", level.transform);
            button.gameObject.SetActive(true);
            Player.Frame();
            // The aim line's length before the booster, the base for the later product.
            float plain = aimLine.ShownLength;

            // The tap asks first; confirming turns it on.
            button.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            Player.Run(2);
            var popup = Assert.IsType<ActivateBoosterPopup>(GlobalState.PopupService.CurrentPopup);
            // Before confirming, the length is still the plain one.
            Assert.Equal(plain, aimLine.ShownLength);
            popup.Affirmative();
            // Frames for the confirmed booster to switch on and lengthen the line.
            Player.Run(30);

            // The new length is the plain length times the config's extended factor.
            Assert.Equal(plain * GlobalState.Instance.Config.aimline.extended, aimLine.ShownLength);
            Assert.Contains(level.GetActiveModifiers(), modifier => modifier is ExtendedAimlineModifier);
            GlobalState.EventService.Dispatch(new BubbleFiringEvent(null));
            // Two firing events, after which the count is 0.
            GlobalState.EventService.Dispatch(new BubbleFiringEvent(null));
            Assert.Equal(0, GlobalState.User.purchasables.boosters["aimline"]);
        }

        [Fact]
        public void APreLevelBoosterStartsTheLevelOnWithoutAskingAndIsSpentByTheFirstShot()
        {
            TestEngine.StartWithUser();
            // Two owned, so the first shot leaves 1.
            GlobalState.User.purchasables.boosters["aimline"] = 2;
            // As the pre-level popup's booster button records the player's choice.
            GlobalState.SceneService.PreLevelBoosters.Add(Model.Boosters.BoosterType.SuperAim);
            Level level = TestEngine.BuildLevelScene();
            var aimLine = UnityEngine.Object.FindObjectOfType<AimLine>();
            var button = CreateBoosterButton<Booster.AimLineBooster>(Model.Boosters.BoosterType.SuperAim, "aimline", level.transform);
            button.gameObject.SetActive(true);
            // Frames for the button to pick up the choice made before the level.
            Player.Run(2);

            // Switched on already, with no popup asking.
            Assert.True(button.boosterPreActivated);
            Assert.Null(GlobalState.PopupService.CurrentPopup);
            // The expected length is 4 times the config's extended factor.
            Assert.Equal(4f * GlobalState.Instance.Config.aimline.extended, aimLine.ShownLength);
            // Nothing is spent before the first shot.
            Assert.Equal(2, GlobalState.User.purchasables.boosters["aimline"]);
            GlobalState.EventService.Dispatch(new BubbleFiringEvent(null));
            Assert.Equal(1, GlobalState.User.purchasables.boosters["aimline"]);
        }

        [Fact]
        public void AnExtendedQueueBoosterGivesTheLauncherOneMoreWaitingBubble()
        {
            TestEngine.StartWithUser();
            GiveActivateBoosterPrefab();
            // The launcher as the Level scene holds it: the queue, two slots and the bag whose
            // third slot the extended queue opens.
            var launcher = new GameObject("Launcher");
            launcher.AddComponent<BucketBubbleQueue>();
            var dispenser = launcher.AddComponent<BubbleDispenser>();
            // Only two slots go to the dispenser; the third location is held by the extender
            // alone.
            dispenser.AddLocation(new GameObject("Shooter").transform);
            dispenser.AddLocation(new GameObject("Next").transform);
            var extender = launcher.AddComponent<QueueExtender>();
            var third = new GameObject("Extended").transform;
            TestEngine.SetField(extender, "dispenser", dispenser);
            TestEngine.SetField(extender, "location", third);
            TestEngine.SetField(extender, "bagAnimator", launcher.AddComponent<Animator>());
            Level level = TestEngine.BuildLevelScene();
            GlobalState.User.purchasables.boosters["extended_queue"] = 1;
            var button = CreateBoosterButton<Booster.ExtendedQueueBooster>(Model.Boosters.BoosterType.SuperSwap, "extended_queue", level.transform);
            button.gameObject.SetActive(true);
            Player.Frame();
            // After one frame the dispenser has a next bubble, and the third slot is still empty.
            Assert.NotNull(dispenser.Next);
            Assert.Equal(0, third.childCount);

            button.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            Player.Run(2);
            // Confirms through the popup that the toggle opened.
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Player.Run(30);

            // One bubble, with its model behaviour, now waits in the third slot.
            Assert.Equal(1, third.childCount);
            Assert.NotNull(third.GetChild(0).GetComponent<BubbleModelBehaviour>());
        }

        [Fact]
        public void UnderTheUmbrellaBoosterAWhirlwindsDrainComesBackToThePowerUp()
        {
            Level level = TestEngine.EnterLevel();
            GiveFillPowerPrefab();
            GiveActivateBoosterPrefab();
            PowerUpButton powerUp = CreatePowerUpButton();
            // The meter starts full, so the drain has something to take.
            GlobalState.EventService.Dispatch(new PowerUpFillEvent(BubbleColor.Blue));
            int activations = 0;
            GlobalState.EventService.AddEventHandler<ActivatePowerUpEvent>(() => activations++);

            // The umbrella's effect prefab: the registered umbrella and the gravity well the
            // drained particles fly to.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var umbrellaFx = new GameObject("UmbrellaFx");
            umbrellaFx.transform.SetParent(prefabs.transform, false);
            // The component's own activeSelf is true, so a copy placed outside the inactive holder
            // runs Awake and, with registerOnAwake set, registers itself as the umbrella.
            var registered = umbrellaFx.AddComponent<RegisteredTransform>();
            TestEngine.SetField(registered, "usage", Registry.TransformUsage.Umbrella);
            TestEngine.SetField(registered, "registerOnAwake", true);
            var well = new GameObject("Well");
            well.transform.SetParent(umbrellaFx.transform, false);
            well.AddComponent<UnityCore.VFX.GravityWellParticleMutator>();
            GlobalState.User.purchasables.boosters["umbrella"] = 1;
            var umbrella = CreateBoosterButton<Booster.UmbrellaBooster>(Model.Boosters.BoosterType.Umbrella, "umbrella", level.transform);
            // Set before the button is activated, so it is there for the booster's setup.
            umbrella.umbrellaFx = umbrellaFx;
            umbrella.gameObject.SetActive(true);
            Player.Frame();
            umbrella.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            Player.Run(2);
            GlobalState.PopupService.CurrentPopup.Affirmative();
            Player.Run(30);
            // Once confirmed and given frames, the level reports the umbrella as active.
            Assert.True(level.IsUmbrellaActive());

            // A whirlwind reaching zero, as in the test without the umbrella.
            Bubble bubble = level.Loader.bubbleMap[BubbleData.GetKey(7, 3)].model;
            var whirlwind = bubble.gameObject.AddComponent<WhirlwindObstacle>();
            Wire(whirlwind, "attachedAnimator", "textField", "gravityWell");
            whirlwind.SetModel(bubble);
            whirlwind.SetTurnCount(1);
            Player.Frame();
            GlobalState.EventService.Dispatch(new BubbleFiredEvent(null));
            EndOfRoundPhaseEvent.Dispatch(EndOfRoundActivity.Whirlwind);
            GlobalState.EventService.Dispatch(new SequenceItemCompleteEvent(bubble.gameObject));
            GlobalState.EventService.Dispatch(new ReadyForNextBubbleEvent());
            Player.Run(10);
            powerUp.Activate();
            Player.Run(2);
            // Right after the drain the meter is empty, so there is no activation and the fill
            // popup shows.
            Assert.Equal(0, activations);

            // The umbrella bounces it back after two seconds.
            GlobalState.PopupService.CurrentPopup.CloseIgnoringAnimator();
            // Frames for the umbrella to send the drain back.
            Player.Run(150);
            powerUp.Activate();
            // The meter is full again, so the same Activate now activates.
            Assert.Equal(1, activations);
        }

        /// <summary>
        /// The rainbow booster's button (see CreateShotBooster) with its infinite icon hidden and one
        /// rainbow owned.
        /// </summary>
        private static Booster.RainbowBooster CreateRainbowBooster()
        {
            // An inactive holder given to the button as its overlay.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var button = CreateShotBooster<Booster.RainbowBooster>(Model.Boosters.BoosterType.BeachBallBurst, "rainbows",
                ShotModifierType.RainbowBooster, BubbleType.Rainbow, prefabs);
            // The icon is a GameObject field, so Wire creates a child named "infiniteIcon", which
            // Find below gets by that name.
            Wire(button, "infiniteIcon");
            // Hidden to begin with; the level-eleven case expects it shown after a shot.
            button.transform.Find("infiniteIcon").gameObject.SetActive(false);
            button.gameObject.SetActive(true);
            GlobalState.User.purchasables.boosters["rainbows"] = 1;
            Player.Frame();
            return button;
        }

        /// <summary>
        /// The next shot, aimed and fired by a player's hand: the bubble fired.
        /// </summary>
        private static Bubble FireNextShot(Level level)
        {
            Bubble fired = null;
            // The ?? keeps only the first fired bubble. The handler stays registered for the rest
            // of the run.
            GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(e => fired = fired ?? e.bubble.GetComponent<BubbleModelBehaviour>().Model);
            // The AutoPlayer is left on the level; callers that need the next bubble left alone
            // destroy it.
            level.gameObject.AddComponent<AutoPlayer>();
            Assert.True(Player.RunUntil(() => fired != null, 300));
            return fired;
        }

        [Fact]
        public void ARainbowBoosterShowsTheRainbowOnTheAimLineAndMakesTheNextShotARainbowBubble()
        {
            Level level = TestEngine.EnterLevel();
            var button = CreateRainbowBooster();
            AimLine aimLine = button.boosterButtonPopulator.aimLine;
            // Before the booster the aim line shows a single colour.
            Assert.Single(aimLine.Colors);

            button.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            // Toggling on makes the aim line show the configured rainbow colours.
            Assert.Equal(GlobalState.Instance.Config.boosters.rainbowColors, aimLine.Colors);

            Assert.Equal(BubbleType.Rainbow, FireNextShot(level).type);
            // The one rainbow owned is spent by the shot.
            Assert.Equal(0, GlobalState.User.purchasables.boosters["rainbows"]);
        }

        [Fact]
        public void OnLevelElevenTheRainbowBoosterIsFreeUntilItsTutorialIsDone()
        {
            Level level = TestEngine.EnterLevel();
            // Set before the button is made, so its setup sees level 11.
            GlobalState.SceneService.LevelNumber = 11;
            var button = CreateRainbowBooster();

            button.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            FireNextShot(level);

            // The infinite icon shows and the count stays 1, so the booster cost nothing.
            Assert.True(button.transform.Find("infiniteIcon").gameObject.activeSelf);
            Assert.Equal(1, GlobalState.User.purchasables.boosters["rainbows"]);
        }

        [Fact]
        public void AfterLosingALevelTwiceTheBoosterHintPointsAtTheBoosterOwnedMostUntilABoosterIsTapped()
        {
            TestEngine.StartWithUser();
            // Level 1 has been lost as many times as the hint threshold.
            GlobalState.User.levels[1].timesLost = GlobalState.Instance.Config.boosterHintsConfig.lossThreshold;
            GiveActivateBoosterPrefab();
            GlobalState.User.purchasables.boosters["aimline"] = 1;
            // 3 extended-queue boosters against 1 aim-line booster, so the extended queue is the
            // one owned most.
            GlobalState.User.purchasables.boosters["extended_queue"] = 3;
            new GameObject("AimLine").AddComponent<AimLine>();
            // The hint needs a main camera, found by the "MainCamera" tag.
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.orthographicSize = 8;
            // The booster bar as the Level scene holds it (under the level, starting before it), the
            // button prefabs its factory names, and the hint overlay beside the title it hides.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var aimLine = CreateBoosterButton<Booster.AimLineBooster>(Model.Boosters.BoosterType.SuperAim, "aimline", prefabs.transform);
            var queue = CreateBoosterButton<Booster.ExtendedQueueBooster>(Model.Boosters.BoosterType.SuperSwap, "extended_queue", prefabs.transform);
            var definitions = new List<Model.Boosters.BoosterDefinition>();
            // Each button is made active itself while staying inactive under its holder, and
            // becomes the prefab its definition names.
            foreach (Booster.BaseBooster prefab in new Booster.BaseBooster[] { aimLine, queue })
            {
                prefab.gameObject.SetActive(true);
                var definition = ((Model.Boosters.BoosterFactory)TestEngine.FindField(prefab.GetType(), "boosterFactory").GetValue(prefab)).Definitions[0];
                TestEngine.SetField(definition, "inLevelButtonPrefab", prefab.gameObject);
                definitions.Add(definition);
            }
            var factory = ScriptableObject.CreateInstance<Model.Boosters.BoosterFactory>();
            TestEngine.SetField(factory, "definitions", definitions.ToArray());
            var bar = new GameObject("BoosterButtons");
            // The level object is inactive until the bar, container and hints are set up, so the
            // populator's Awake waits.
            var levelObject = new GameObject("Level");
            levelObject.SetActive(false);
            bar.transform.SetParent(levelObject.transform, false);
            var populator = bar.AddComponent<UI.BoosterButtonPopulator>();
            Wire(populator, "background");
            var container = new GameObject("Buttons", typeof(RectTransform)).GetComponent<RectTransform>();
            container.SetParent(bar.transform, false);
            TestEngine.SetField(populator, "portraitContainer", container);
            TestEngine.SetField(populator, "boosterFactory", factory);
            var canvas = new GameObject("PopupCanvas");
            new GameObject("Title").transform.SetParent(canvas.transform, false);
            var hintObject = new GameObject("BoosterHints");
            hintObject.transform.SetParent(canvas.transform, false);
            // Inactive at first; it must become active to show the hint.
            hintObject.SetActive(false);
            populator.boosterHints = hintObject.AddComponent<BoosterHintsPopup>();
            Wire(populator.boosterHints, "highlightMaskObject", "arrowObject", "popupText");
            // Level 1 offering the two boosters in the level.
            GlobalState.SceneService.LevelNumber = 1;
            // Level 1's data with its empty booster list replaced by one entry offering two
            // boosters.
            GlobalState.SceneService.NextLevelData = Resources.Load<TextAsset>("Level_1").text
                .Replace("\"boosters\": []", "\"boosters\": [{ \"usage\": 1, \"boosters\": [1, 2] }]");
            new GameObject("Slideouts").AddComponent<Slideout.SlideoutQueue>();
            // Activated before Level is added, so the bar's populator wakes first.
            levelObject.SetActive(true);
            levelObject.AddComponent<Level>();
            Player.Run(2);
            // Two buttons made from the factory's two definitions.
            Assert.Equal(2, container.childCount);

            // After the intro the goal's notice slides out; its animation (art) ends it.
            Assert.True(Player.RunUntil(() => UnityEngine.Object.FindObjectOfType<Slideout.SlideoutInstance>() != null, 10));
            // Destroying the slideout instance stands in for its animation finishing.
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<Slideout.SlideoutInstance>().gameObject);
            Player.Run(2);

            Assert.True(hintObject.activeSelf);
            var config = (BoosterHintsPopupConfig)populator.boosterHints.Config;
            // The highlighted button is the container's second child, the extended-queue booster
            // with 3 owned.
            Assert.Same(container.GetChild(1).gameObject, config.highlightedBooster.Button);
            // The level's hint cooldown is the configured cooldown plus one.
            Assert.Equal(GlobalState.Instance.Config.boosterHintsConfig.cooldown + 1, GlobalState.User.levels[1].boosterHintCooldown);
            // Tapping any booster ends the hint.
            container.GetChild(0).GetComponent<Booster.BaseBooster>().Toggle(true);
            Player.Frame();
            // Unity's bool conversion is false for a destroyed object, so the hint object was
            // destroyed.
            Assert.False(hintObject);
        }

        [Fact]
        public void ARopeBubbleHangsFromItsNeighbourAndSwingsFreeUntilSettledWhenThatOnePops()
        {
            TestEngine.Start();
            // The two bubbles as the loader builds them, each view with the body the rope swings on.
            var anchorData = new BubbleData(4, 0, BubbleType.Blue);
            GameObject anchorView = BubbleFactory.GetFactory().Create(anchorData);
            var ropeData = new BubbleData(4, 1, BubbleType.Red);
            ropeData.modifiers = new[] { new BubbleData.ModifierData { type = BubbleModifierType.Rope, data = "0,0" } };
            GameObject ropeView = BubbleFactory.GetFactory().Create(ropeData);
            ropeData.model.Connect(anchorData.model);
            // The level-loaded event is where the rope attaches to the neighbour it is connected
            // to.
            GlobalState.EventService.Dispatch(new LevelLoadedEvent(1));

            var joint = ropeView.GetComponent<DistanceJoint2D>();
            Assert.Same(anchorView.GetComponent<Rigidbody2D>(), joint.connectedBody);
            // The joint's length is the bubble size times the rope's slack multiplier.
            Assert.Equal(GlobalState.Instance.Config.bubbles.size * GlobalState.Instance.Config.rope.SlackMultiplier, joint.distance);
            // The anchor must be a leaf for the rope to hang from it.
            Assert.True(anchorData.model.leaf);

            anchorData.model.Pop();
            // Popping the anchor blocks input while the rope bubble swings.
            Assert.True(GlobalState.Blockade.InputBlocked);
            Player.Frame();
            // Destroy takes effect at the end of the frame, so the joint is checked after one
            // frame.
            Assert.False(joint);
            // Input is freed again once the swinging bubble settles, within 100 frames.
            Assert.True(Player.RunUntil(() => !GlobalState.Blockade.InputBlocked, 100));
        }

        [Fact]
        public void RescueTargetsEachGetTheirOwnLandingSpotAndFlyDownToIt()
        {
            TestEngine.Start();
            // A frame after adding the landing target lets it start before the targets arrive.
            new GameObject("LandingTarget").AddComponent<Caldevan.Characters.LandingTargetHandler>();
            Player.Frame();
            // The targets' bubbles as the loader builds them, then the level's loaded event.
            var first = new GameObject("Woodstock").AddComponent<Caldevan.Characters.WoodstockEventHandler>();
            var second = new GameObject("Woodstock").AddComponent<Caldevan.Characters.WoodstockEventHandler>();
            // The loaded event gives each target its landing spot.
            GlobalState.EventService.Dispatch(new LevelLoadedEvent(1));

            GameConfig.WoodstockConfig config = GlobalState.Instance.Config.woodstock;
            Assert.NotEqual(first.LandingSpot, second.LandingSpot);
            // |x| up to the major radius and y from 0 up to the minor radius, each with 0.001
            // slack for float rounding.
            Assert.InRange(Mathf.Abs(first.LandingSpot.x), 0f, config.majorLandingRadius + 0.001f);
            Assert.InRange(first.LandingSpot.y, 0f, config.minorLandingRadius + 0.001f);

            // The target's animation calls the fly-down through its child.
            var animation = new GameObject("Animation");
            animation.transform.SetParent(first.transform, false);
            // The child handler starts the fly-down on the target it sits under.
            animation.AddComponent<Caldevan.Characters.StartFlyDownHandler>().StartFlyDown();
            Player.Run(100);
            // After 100 frames the target sits exactly on its spot.
            Assert.Equal(first.LandingSpot, first.transform.position);
        }

        [Theory]
        [InlineData(false, 1)]
        [InlineData(true, 0)]
        public void PoppedBeesTakeOneMoveUnlessTheUmbrellaIsUp(bool umbrella, int taken)
        {
            Level level = TestEngine.EnterLevel();
            // The move counter the bees fly to, the umbrella (as its effect registers it) they
            // bounce off, and the bees as the bees prefab holds them.
            var counterPanel = new GameObject("MovesPanel");
            counterPanel.AddComponent<Animator>();
            var counter = new GameObject("MoveCount");
            counter.transform.SetParent(counterPanel.transform, false);
            counter.AddComponent<UnityCore.VFX.GravityWellParticleMutator>();
            // Registered as the move-count display, so the bees' particles have the counter as
            // their target.
            GlobalState.TransformService.Register(counter.transform, Registry.TransformUsage.MoveCountDisplay);
            if (umbrella)
            {
                // The umbrella modifier is added and its effect registered, so the bees head there
                // instead.
                level.AddModifier(LevelModifierType.Umbrella);
                var umbrellaFx = new GameObject("UmbrellaFx");
                new GameObject("Well").AddComponent<UnityCore.VFX.GravityWellParticleMutator>().transform.SetParent(umbrellaFx.transform, false);
                GlobalState.TransformService.Register(umbrellaFx.transform, Registry.TransformUsage.Umbrella);
            }
            GameObject view;
            Bubble bubble = CreateBubble(out view);
            var beesObject = new GameObject("Bees Modifier");
            beesObject.transform.SetParent(view.transform, false);
            var bees = beesObject.AddComponent<Caldevan.Characters.BeesEventHandler>();
            // particleListener gets a particle system through Wire's particle branch, and that
            // child's object is used below.
            Wire(bees, "angryBeesPrefab", "angryBounce", "particleListener");
            Player.Frame();
            // The move count before the pop; the assert subtracts the expected cost from it.
            int moves = Level.levelState.remainingBubbles;

            bubble.Pop();
            // The pop blocks input until the bees' sequence ends.
            Assert.True(GlobalState.Blockade.InputBlocked);
            // The bees' particles reach the counter or the umbrella: their sequence item completes.
            GlobalState.EventService.Dispatch(new SequenceItemCompleteEvent(bees.GetComponentInChildren<UnityCore.VFX.ParticleMutatorListener>().gameObject));
            Player.Run(100);

            // One move is taken without the umbrella and none with it, and input is free again.
            Assert.Equal(moves - taken, Level.levelState.remainingBubbles);
            Assert.False(GlobalState.Blockade.InputBlocked);
        }

        [Fact]
        public void ALadybugPopsWhenAShotLandsNextToIt()
        {
            TestEngine.Start();
            // The reaction logic is what pops the ladybug when a bubble lands next to it.
            new GameObject("Reactions").AddComponent<Reaction.ReactionLogic>();
            GameObject view;
            Bubble ladybug = CreateBubble(out view);
            // The ladybug prefab: the handler with its bubble's look in each colour.
            var ladybugObject = new GameObject("Ladybug");
            ladybugObject.transform.SetParent(view.transform, false);
            var handler = ladybugObject.AddComponent<Caldevan.Characters.LadyBugEventHandler>();
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var look = new GameObject("BlueLadybug");
            look.transform.SetParent(prefabs.transform, false);
            look.AddComponent<Animator>();
            // The blue look, kept under an inactive holder so it never runs itself.
            TestEngine.SetField(handler, "blueBubblePrefab", look);
            Player.Frame();
            // The ladybug bubble is a root of the board.
            Assert.True(ladybug.IsRoot);

            GameObject shotView;
            // A new shot bubble snaps onto the ladybug, which counts as a shot landing next to it.
            ladybug.SnapToBubble(CreateBubble(out shotView));

            Assert.True(Player.RunUntil(() => !ladybug.IsAlive, 100));
        }

        [Fact]
        public void TheOutOfMovesTutorialGivesTheMovesFreeAndPutsThePriceBackAfter()
        {
            TestEngine.EnterLevel();
            EconomyTests.GiveOutOfMovesPrefab();
            int price = GlobalState.Instance.Config.purchasables.movesBuyCost;
            // No coins, so only a free offer can be accepted.
            GlobalState.User.purchasables.coins.quantity = 0;
            // The tutorial's prefab as the tutorial shows it in the level.
            var tutorial = new GameObject("IAPOutOfMovesTutorial").AddComponent<Caldevan.Tutorial.IAPOutOfMovesTutorial>();
            Player.Frame();
            // Moves are at 0, as when the level runs out.
            Level.levelState.remainingBubbles = 0;
            // The offer the level makes when the moves run out.
            GlobalState.PopupService.Enqueue(new OutOfMovesPopupConfig(price, 0f, price, null, 0) { Type = PopupType.OutOfMoves });
            Player.Run(5);

            var popup = Assert.IsType<OutOfMovesPopup>(GlobalState.PopupService.CurrentPopup);
            // The tutorial made the offer free.
            Assert.Equal(0, popup.Cost);
            popup.Affirmative();
            Assert.Equal(GlobalState.Instance.Config.purchasables.boughtMovesAwarded, Level.levelState.remainingBubbles);
            // Coins are still 0, so nothing was charged.
            Assert.Equal(0, GlobalState.User.purchasables.coins.quantity);
            // Putting the saved price back restores the config's move cost.
            tutorial.RestoreSavedCost();
            Assert.Equal(price, GlobalState.Instance.Config.purchasables.movesBuyCost);
        }

        [Fact]
        public void ThePowerUpPurchaseTutorialGivesTheCoinsForOneFill()
        {
            TestEngine.EnterLevel();
            // The balance before, as a long like the user's coin quantity.
            long coins = GlobalState.User.purchasables.coins.quantity;
            int received = 0;
            GlobalState.EventService.AddEventHandler<ReceiveCoinsEvent>(() => received++);

            // The tutorial's prefab as the tutorial shows it in the level.
            new GameObject("IAPPowerup2Tutorial").AddComponent<Caldevan.Tutorial.IAPPowerup2Tutorial>();
            // Frames for the tutorial to start and pay out.
            Player.Run(3);

            // The balance grew by exactly one fill's cost, in one ReceiveCoinsEvent.
            Assert.Equal(coins + GlobalState.Instance.Config.purchasables.powerUpCost, GlobalState.User.purchasables.coins.quantity);
            Assert.Equal(1, received);
        }

        [Fact]
        public void APoppedPaperAirplaneFliesToAGroupOfItsColourAndPopsIt()
        {
            Level level = TestEngine.EnterLevel();
            // What the bubble prefab holds for the airplane's search: a collider on its layer.
            foreach (BubbleData data in level.Loader.bubbleMap.Values)
            {
                // Every board bubble gets a collider of radius 0.5 on layer 10, for the airplane's
                // search.
                data.model.gameObject.AddComponent<CircleCollider2D>().radius = 0.5f;
                data.model.gameObject.layer = 10;
            }
            // The game view the airplane searches around, over the blue pair at the left of row 3.
            Vector3 pair = BubbleData.GetWorldPosition(0, 3);
            var gameView = new GameObject("GameView").transform;
            // The game view sits just right of and below the pair.
            gameView.position = pair + new Vector3(0.5f, -0.6f);
            // Registered as the game view, around which the airplane searches.
            GlobalState.TransformService.Register(gameView, Registry.TransformUsage.GameView);
            Bubble target = level.Loader.bubbleMap[BubbleData.GetKey(0, 3)].model;

            // The blue airplane as its prefab holds it, on a bubble below the pair.
            GameObject view;
            Bubble airplane = CreateBubble(out view);
            // The airplane bubble sits one unit below the pair.
            view.transform.position = pair + Vector3.down;
            var airplaneObject = new GameObject("Paper Airplane Modifier");
            airplaneObject.transform.SetParent(view.transform, false);
            var colour = new GameObject("Blue").AddComponent<AirplaneChildColor>();
            colour.transform.SetParent(airplaneObject.transform, false);
            // Inactive until the popped airplane turns it on.
            colour.gameObject.SetActive(false);
            colour.color = BubbleColor.Blue;
            colour.gameObject.AddComponent<Animator>();
            Wire(colour, "seeker", "bubble", "burst");
            var handler = airplaneObject.AddComponent<Caldevan.Characters.PaperAirplaneEventHandler>();
            // Blue is the only colour the handler can pick.
            handler.allAirplaneColors = new[] { colour };
            // A flat curve at 1, so the plane keeps its size.
            handler.increaseSize = AnimationCurve.Linear(0, 1, 1, 1);
            Player.Frame();

            airplane.Pop();
            // The dice end-of-round phase sets the popped airplane off.
            EndOfRoundPhaseEvent.Dispatch(EndOfRoundActivity.Dice);

            Assert.True(Player.RunUntil(() => !target.IsAlive, 400));
            // The second bubble of the pair, (1,3), is popped too.
            Assert.False(level.Loader.bubbleMap[BubbleData.GetKey(1, 3)].model.IsAlive);
            // The handler is destroyed once the airplane is done.
            Assert.True(Player.RunUntil(() => !handler, 300));
        }
    }
}
