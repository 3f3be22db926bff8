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
        private sealed class TurnCounterProbe : MonoBehaviour, ITurnCounter
        {
            public int turns = -1;

            public void SetTurnCount(int count)
            {
                this.turns = count;
            }
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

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
                FieldInfo field = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                var child = new GameObject(name);
                child.transform.SetParent(owner.transform, false);
                if (field.FieldType == typeof(GameObject))
                {
                    field.SetValue(owner, child);
                }
                else
                {
                    if (field.FieldType == typeof(UnityCore.VFX.ParticleMutatorListener) || field.FieldType == typeof(ParticleSystem))
                    {
                        child.AddComponent<ParticleSystem>();
                        child.AddComponent<ParticleSystemRenderer>();
                    }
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
            var buttonObject = new GameObject("PowerUpButtonBlue");
            buttonObject.AddComponent<Animator>();
            var appearance = buttonObject.AddComponent<PowerUpButtonAppearance>();
            Wire(appearance, "filledIcon", "fillImage", "fillParticleTrail", "mutatorListener");
            SetField(appearance, "drainParticleAmount", AnimationCurve.Linear(0, 0, 1, 10));
            SetField(appearance, "hideCurve", AnimationCurve.Linear(0, 1, 1, 0));
            SetField(appearance, "showCurve", AnimationCurve.Linear(0, 0, 1, 1));
            SetField(appearance, "onPowerUpDrainEvent", new UnityEngine.Events.UnityEvent());
            var button = buttonObject.AddComponent<PowerUpButton>();
            SetField(button, "color", BubbleColor.Blue);
            SetField(button, "bubbleType", BubbleType.Blue);
            SetField(button, "definition", ScriptableObject.CreateInstance<PowerUpComboDefinition>());
            button.Max = 1;
            Player.Frame();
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
            SetField(popup, "assetNameKeys", new List<string> { "red", "blue", "green", "yellow", "purple", "pink" });
            SetField(popup, "characterColors", new List<Color> { Color.red, Color.blue, Color.green, Color.yellow, Color.magenta, Color.white });
            var topBar = new GameObject("TopBar", typeof(RectTransform), typeof(Animator));
            topBar.transform.SetParent(prefab.transform, false);
            topBar.AddComponent<TopBar>();
            prefab.SetActive(false);
            PopupFactory.GetFactory(factory => factory.GetDefinitionByType(PopupType.FillPower).Prefab = prefab);
            var store = new GameObject("DefaultStorePopup");
            store.AddComponent<Popup>();
            store.SetActive(false);
            PopupFactory.GetFactory(factory => factory.GetDefinitionByType(PopupType.DefaultStore).Prefab = store);
        }

        [Fact]
        public void AFullPowerUpMeterActivatesAndAnEmptyOneSellsTheFill()
        {
            TestEngine.EnterLevel();
            GiveFillPowerPrefab();
            PowerUpButton button = CreatePowerUpButton();
            FillPowerPopup shown = null;
            GlobalState.EventService.AddEventHandler<PopupDisplayedEvent>(e => shown = shown ?? e.Popup as FillPowerPopup);
            int activations = 0;
            GlobalState.EventService.AddEventHandler<ActivatePowerUpEvent>(() => activations++);
            int cost = GlobalState.Instance.Config.purchasables.powerUpCost;
            GlobalState.User.purchasables.coins.quantity = cost + 10;

            button.Activate();
            Player.Run(2);
            Assert.Equal(0, activations);
            Assert.NotNull(shown);

            shown.BuyPowerFill();
            Assert.Equal(10, GlobalState.User.purchasables.coins.quantity);
            // The top bar's coin animation ends with this animation event.
            shown.GetComponentInChildren<TopBar>().CoinSpendComplete();
            Player.Run(200);
            button.Activate();
            Assert.Equal(1, activations);

            // Spent: the meter is empty again, and with too few coins the popup opens the store.
            shown = null;
            button.Activate();
            Player.Run(2);
            Assert.Equal(1, activations);
            shown.BuyPowerFill();
            Assert.Equal(10, GlobalState.User.purchasables.coins.quantity);
            Assert.True(GlobalState.PopupService.Exists(PopupType.DefaultStore) || GlobalState.PopupService.CurrentPopup.Config.Type == PopupType.DefaultStore);
        }

        [Fact]
        public void AWhirlwindAtZeroDrainsThePowerUp()
        {
            Level level = TestEngine.EnterLevel();
            GiveFillPowerPrefab();
            PowerUpButton button = CreatePowerUpButton();
            GlobalState.EventService.Dispatch(new PowerUpFillEvent(BubbleColor.Blue));
            int activations = 0;
            GlobalState.EventService.AddEventHandler<ActivatePowerUpEvent>(() => activations++);
            // The whirlwind obstacle as its prefab holds it, riding on a board bubble.
            Bubble bubble = level.Loader.bubbleMap[BubbleData.GetKey(8, 3)].model;
            GameObject view = bubble.gameObject;
            var whirlwind = view.AddComponent<WhirlwindObstacle>();
            Wire(whirlwind, "attachedAnimator", "textField", "gravityWell");
            whirlwind.SetModel(bubble);
            whirlwind.SetTurnCount(1);
            Player.Frame();

            GlobalState.EventService.Dispatch(new BubbleFiredEvent(null));
            EndOfRoundPhaseEvent.Dispatch(EndOfRoundActivity.Whirlwind);
            GlobalState.EventService.Dispatch(new SequenceItemCompleteEvent(view));
            Player.Run(10);

            button.Activate();
            Player.Run(2);
            Assert.Equal(0, activations);
            Assert.IsType<FillPowerPopup>(GlobalState.PopupService.CurrentPopup);
        }

        [Fact]
        public void LoadingABubbleRunsTheModifierNamedByItsAttribute()
        {
            TestEngine.Start();
            var data = new BubbleData(0, 0, BubbleType.Blue);
            data.modifiers = new[] { new BubbleData.ModifierData { type = BubbleModifierType.TurnCounter, data = "5" } };
            var view = new GameObject("bubble");
            var probe = view.AddComponent<TurnCounterProbe>();

            BubbleModifierFactory.ModifyGameObject(view, data, null);

            Assert.Equal(5, probe.turns);
            Assert.IsType<UmbrellaModifier>(BubbleModifierFactory.CreateLevelModifier(LevelModifierType.Umbrella, null));
        }

        [Fact]
        public void AClosedShellIsInvincibleUntilAShotOpensIt()
        {
            TestEngine.Start();
            GameObject view;
            Bubble bubble = CreateBubble(out view);
            var shellObject = new GameObject("Shell Modifier");
            shellObject.transform.SetParent(view.transform, false);
            var shell = shellObject.AddComponent<ShellEventHandler>();
            SetField(shell, "animator", shellObject.AddComponent<Animator>());
            shell.initialState = ShellState.Closed;
            UnityEngine.StandIn.Player.Frame();

            Assert.True(bubble.IsInvincible);

            // No shot since the last switch: the shell phase leaves it closed.
            EndOfRoundPhaseEvent.Dispatch(EndOfRoundActivity.Shell);
            Assert.True(bubble.IsInvincible);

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

            GlobalState.EventService.Dispatch(new SetBossHealthEvent(4));
            controller.OnBossHit();
            controller.OnBossHit();

            Assert.Equal(2, damage);
            Assert.Equal(2, animator.GetInteger("DamageLevel"));
        }
    }
}
