using System.Reflection;
using Caldevan.BossMode;
using Model;
using Modifiers;
using UnityEngine;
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
