using System.Collections.Generic;
using Model;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The leaf, dice, TV, eraser and gumball obstacles on level 1's board. Bubble prefabs are art,
    /// so each test gives the obstacle's bubble definition the prefab it would hold (the obstacle's
    /// component with its serialized fields) and loads level 1 with the obstacle in its data; the
    /// loader's bubble factory builds it from there.
    /// </summary>
    public sealed class ObstaclesTests
    {
        /// <summary>
        /// Level 1 (rows 0-3: B B Y Y R R B B Y Y / Y Y R R B B Y Y R / R R B B Y Y R R B B /
        /// B B Y Y R R B B Y) with the given bubbles changed, as level data would hold them.
        /// </summary>
        internal static string LevelOne(System.Action<JObject> edit)
        {
            JObject level = JObject.Parse(Resources.Load<TextAsset>("Level_1").text);
            edit((JObject)level["puzzles"][0]);
            return level.ToString();
        }

        internal static JObject Cell(JObject puzzle, int x, int y)
        {
            foreach (JObject bubble in puzzle["bubbles"])
            {
                if ((int)bubble["x"] == x && (int)bubble["y"] == y)
                {
                    return bubble;
                }
            }
            return null;
        }

        /// <summary>
        /// A prefab asset (under an inactive holder, so it never runs itself) for the type's
        /// definition, holding what the caller adds.
        /// </summary>
        internal static GameObject GivePrefab(BubbleType type)
        {
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            var prefab = new GameObject(type.ToString());
            prefab.transform.SetParent(holder.transform, false);
            TestEngine.SetField(BubbleFactory.GetFactory().GetDefinition(type), "prefab", prefab);
            return prefab;
        }

        /// <summary>
        /// Enters level 1 as TestEngine.BuildLevelScene does, from the given level data.
        /// </summary>
        internal static Level Enter(string levelData)
        {
            GlobalState.SceneService.LevelNumber = 1;
            GlobalState.SceneService.NextLevelData = levelData;
            return TestEngine.PastTheIntro(LevelScene.Build());
        }

        [Fact]
        public void ALeafPopsWhenABubbleThatIsNotJoinedToItTouchesItUnlessItIsInvincible()
        {
            TestEngine.StartWithUser();
            // The leaf prefab: the obstacle, its attachments with the touch trigger, and its
            // performance manager.
            GameObject prefab = GivePrefab(BubbleType.Leaf);
            prefab.layer = 25;
            prefab.AddComponent<LeafObstacle>();
            var attachments = prefab.AddComponent<LeafBubbleAttachments>();
            TestEngine.SetField(attachments, "touchTrigger", prefab.AddComponent<CircleCollider2D>());
            prefab.AddComponent<LeafPerformanceManager>();
            Level level = Enter(LevelOne(puzzle => Cell(puzzle, 4, 3)["type"] = (int)BubbleType.Leaf));
            Bubble leaf = TestEngine.At(level, 4, 3);
            var obstacle = leaf.gameObject.GetComponent<LeafObstacle>();
            Assert.Equal(25, leaf.gameObject.layer);

            // A joined neighbour touching it (as the leaf's trigger relays touches) does nothing.
            obstacle.OnTrigger2D(TestEngine.At(level, 5, 3).gameObject.GetComponent<Collider2D>(), true);
            Player.Run(10);
            Assert.True(leaf.IsAlive);

            // Invincible, it moves to the bubbles' layer and a shot brushing it leaves it be.
            GameObject shot = BubbleFactory.GetFactory().Create(new BubbleData(0, 6, BubbleType.Blue));
            leaf.SubState = BubbleSubState.Invincible;
            Assert.Equal(10, leaf.gameObject.layer);
            obstacle.OnTrigger2D(shot.GetComponent<Collider2D>(), true);
            Player.Run(10);
            Assert.True(leaf.IsAlive);

            leaf.SubState = BubbleSubState.None;
            Assert.Equal(25, leaf.gameObject.layer);
            obstacle.OnTrigger2D(shot.GetComponent<Collider2D>(), true);
            Assert.True(Player.RunUntil(() => !leaf.IsAlive, 50));
            Assert.True(TestEngine.At(level, 5, 3).IsAlive);
        }

        [Fact]
        public void ADiceThatAShotMissesRollsAtTheEndOfTheRoundToAnotherOfItsColoursAndPopsTheMatchItMakes()
        {
            TestEngine.StartWithUser();
            // The dice prefab: the colour changer with its animator and a bump per colour.
            GameObject prefab = GivePrefab(BubbleType.Dice);
            var dice = prefab.AddComponent<RandomOnHitColorChanger>();
            TestEngine.SetField(dice, "animator", prefab.AddComponent<Animator>());
            var bumps = new List<Animation.AnimationType>
            {
                Animation.AnimationType.BluePop, Animation.AnimationType.RedPop, Animation.AnimationType.YellowPop,
                Animation.AnimationType.GreenPop, Animation.AnimationType.PurplePop, Animation.AnimationType.PinkPop
            };
            TestEngine.SetField(dice, "bumpAnimations", bumps);
            // The red at (4,3) is a dice of red, yellow and green; no green is on the board, so
            // yellow is the one other colour it can roll.
            Level level = Enter(LevelOne(puzzle =>
            {
                Cell(puzzle, 4, 3)["modifiers"] = new JArray(new JObject { ["type"] = (int)BubbleModifierType.RandomColorCycle, ["data"] = "0" });
                puzzle["dice"] = new JArray(new JObject { ["colors"] = new JArray(2, 1, 3), ["puzzleLevel"] = 0 });
            }));
            Bubble rolled = TestEngine.At(level, 4, 3);
            Assert.Equal(BubbleType.Dice, rolled.type);
            Assert.Equal(BubbleColor.Red, rolled.Color);

            // A blue lands below it and matches nothing: the dice rolls in the round's dice phase
            // to yellow, which joins the yellows above it.
            TestEngine.Shoot(level, BubbleType.Blue, 4, 4);
            Assert.True(Player.RunUntil(() => !rolled.IsAlive, 300));
            Assert.Equal(BubbleColor.Yellow, rolled.Color);
            Assert.False(TestEngine.At(level, 4, 2).IsAlive);
            Assert.True(TestEngine.At(level, 5, 3).IsAlive);
            Assert.True(Player.RunUntil(() => !GlobalState.Blockade.InputBlocked, 300));
        }

        [Fact]
        public void ATVTakesTheColourOfTheShotThatLandsNextToItAndPopsItsGroupOfThatColour()
        {
            TestEngine.StartWithUser();
            // The TV prefab: the controller, its animator and a death effect per colour.
            GameObject prefab = GivePrefab(BubbleType.TV);
            var tv = prefab.AddComponent<TVBubbleController>();
            TestEngine.SetField(tv, "animator", prefab.AddComponent<Animator>());
            foreach (string effect in new[] { "blue", "green", "pink", "purple", "red", "yellow", "rainbow" })
            {
                var child = new GameObject(effect + "DeathEffect");
                child.transform.SetParent(prefab.transform, false);
                child.SetActive(false);
                TestEngine.SetField(tv, effect + "DeathEffect", child);
            }
            Level level = Enter(LevelOne(puzzle => Cell(puzzle, 4, 3)["type"] = (int)BubbleType.TV));
            Bubble screen = TestEngine.At(level, 4, 3);

            // A yellow lands below it, next to no yellow; the TV's hit animation ends (an animation
            // event) and, the reactions over, the TV turns yellow and its yellow group pops.
            Bubble shot = TestEngine.Shoot(level, BubbleType.Yellow, 5, 4);
            Assert.True(shot.IsAlive);
            screen.gameObject.GetComponent<TVBubbleController>().OnHitAnimationFinished();
            Assert.Equal(BubbleColor.Yellow, screen.Color);
            Assert.True(Player.RunUntil(() => !screen.IsAlive, 300));
            Assert.False(shot.IsAlive);
            Assert.False(TestEngine.At(level, 4, 2).IsAlive);
            Assert.True(TestEngine.At(level, 5, 3).IsAlive);
            GameObject yellowEffect = GameObject.Find("yellowDeathEffect");
            Assert.True(yellowEffect != null && yellowEffect.activeInHierarchy);
        }

        [Fact]
        public void APoppedEraserErasesItsColourInTheBoxOverTheGameViewOnceItsAnimationCallsForIt()
        {
            TestEngine.StartWithUser();
            // The blue eraser prefab: the eraser, its animator and its colour.
            GameObject prefab = GivePrefab(BubbleType.EraserBlue);
            var eraser = prefab.AddComponent<EraserBubble>();
            TestEngine.SetField(eraser, "attachedAnimator", prefab.AddComponent<Animator>());
            TestEngine.SetField(eraser, "targetColor", BubbleColor.Blue);
            TestEngine.SetField(eraser, "deathAnimation", Animation.AnimationType.BluePop);
            Level level = Enter(LevelOne(puzzle => Cell(puzzle, 6, 3)["type"] = (int)BubbleType.EraserBlue));
            // What the bubble prefab holds for the eraser's search: a solid collider on its layer
            // (a little inside its cell).
            foreach (BubbleData data in level.Loader.bubbleMap.Values)
            {
                data.model.gameObject.AddComponent<CircleCollider2D>().radius = 0.45f;
                data.model.gameObject.layer = 10;
            }
            // The game view, so that the box covers the blues (4,1), (5,1) and (6,0) but not (7,0),
            // which hangs with them.
            var gameView = new GameObject("View").transform;
            gameView.position = new Vector3(BubbleData.GetWorldPosition(5, 2).x, BubbleData.GetWorldPosition(4, 1).y - 0.6f);
            GlobalState.TransformService.Register(gameView, Registry.TransformUsage.GameView);
            Bubble erased = TestEngine.At(level, 4, 1);

            // A blue below the eraser matches it and its blue neighbour; its pop animation
            // then calls for the erase.
            TestEngine.Shoot(level, BubbleType.Blue, 6, 4);
            Bubble board = TestEngine.At(level, 6, 3);
            Assert.False(board.IsAlive);
            Assert.True(erased.IsAlive);
            board.gameObject.GetComponent<EraserBubble>().EraseBoard();

            Assert.True(Player.RunUntil(() => !erased.IsAlive, 300));
            Assert.False(TestEngine.At(level, 5, 1).IsAlive);
            Assert.False(TestEngine.At(level, 6, 0).IsAlive);
            Assert.True(TestEngine.At(level, 7, 0).IsAlive);
            Assert.True(TestEngine.At(level, 4, 2).IsAlive);
            Assert.True(TestEngine.At(level, 0, 3).IsAlive);
        }

        [Fact]
        public void AMatchNextToAGumballSetsItOffToPopEvenPairsAroundItAndDropOut()
        {
            TestEngine.StartWithUser();
            // The gumball prefab: the controller, its sprites and its machine's animator.
            GameObject prefab = GivePrefab(BubbleType.Gumball);
            var gumball = prefab.AddComponent<GumballController>();
            foreach (string name in new[] { "spriteDestroy", "spriteGameObject" })
            {
                var child = new GameObject(name);
                child.transform.SetParent(prefab.transform, false);
                TestEngine.SetField(gumball, name, child);
            }
            gumball.spriteGameObject.AddComponent<Animator>();
            gumball.delayStartMatch = 0.2f;
            gumball.delayDropGumball = 0.4f;
            // At (4,3), beside the yellow pair (4,2)-(5,2) and a lone green at (3,3).
            Level level = Enter(LevelOne(puzzle =>
            {
                Cell(puzzle, 4, 3)["type"] = (int)BubbleType.Gumball;
                Cell(puzzle, 3, 3)["type"] = (int)BubbleType.Green;
            }));
            Bubble machine = TestEngine.At(level, 4, 3);

            // A red below it matches the reds beside it.
            TestEngine.Shoot(level, BubbleType.Red, 5, 4);
            Assert.False(TestEngine.At(level, 5, 3).IsAlive);

            Assert.True(Player.RunUntil(() => !machine.IsAlive, 300));
            Assert.False(TestEngine.At(level, 4, 2).IsAlive);
            Assert.False(TestEngine.At(level, 5, 2).IsAlive);
            Assert.True(TestEngine.At(level, 3, 3).IsAlive);
            Assert.True(Player.RunUntil(() => !GlobalState.Blockade.InputBlocked, 300));
        }
    }
}
