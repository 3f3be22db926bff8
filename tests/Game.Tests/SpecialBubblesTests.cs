using System.Collections.Generic;
using Model;
using Newtonsoft.Json.Linq;
using PowerUps;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The flower pot, the colour changers, the super and replace bubbles, the disco ball and the
    /// boxing glove on level 1's board. No prefab files exist, so each test builds what the
    /// special bubble's prefab holds (its component and the parts its fields name) and says so.
    /// </summary>
    public sealed class SpecialBubblesTests
    {
        /// <summary>
        /// Enters level 1 with the bubble at the cell made the given type (added where the cell is
        /// empty), as the level's data would hold it; the rest of the data is changed by edit.
        /// </summary>
        private static Level EnterLevel(int x, int y, BubbleType type, System.Action<JObject> edit = null, System.Action prefabs = null)
        {
            TestEngine.Start();
            if (prefabs != null)
            {
                prefabs();
            }
            Player.RunUntil(() => GlobalState.User != null, 200);
            JObject level = JObject.Parse(Resources.Load<TextAsset>("Level_1").text);
            var bubbles = (JArray)level["puzzles"][0]["bubbles"];
            JToken cell = null;
            foreach (JToken bubble in bubbles)
            {
                if ((int)bubble["x"] == x && (int)bubble["y"] == y)
                {
                    cell = bubble;
                }
            }
            if (cell == null)
            {
                cell = new JObject { ["x"] = x, ["y"] = y };
                bubbles.Add(cell);
            }
            cell["type"] = (int)type;
            if (edit != null)
            {
                edit(level);
            }
            GlobalState.SceneService.LevelNumber = 1;
            GlobalState.SceneService.NextLevelData = level.ToString();
            Level result = TestEngine.PastTheIntro(LevelScene.Build());
            // What the bubble prefab holds for scans: its tag, a hit receiver and a solid collider
            // on the bubbles' layer.
            foreach (BubbleData data in result.Loader.bubbleMap.Values)
            {
                GameObject view = data.model.gameObject;
                view.AddComponent<CircleCollider2D>().radius = GlobalState.Instance.Config.bubbles.size / 2f;
                view.layer = 10;
                view.tag = "Bubble";
                view.AddComponent<BubbleHit>();
            }
            return result;
        }

        /// <summary>
        /// A power-up's definition as its asset holds it: one scan group over the cells at the
        /// given offsets (x in bubbles, y in rows, up positive), with no effects.
        /// </summary>
        private static PowerUpComboDefinition Area(params float[] offsets)
        {
            var locations = new List<Model.Scan.ScanBubbleLocation>();
            for (int i = 0; i < offsets.Length; i += 2)
            {
                locations.Add(new Model.Scan.ScanBubbleLocation(new Vector2(offsets[i], offsets[i + 1]), 0));
            }
            var scan = ScriptableObject.CreateInstance<Model.Scan.PowerUpScanDefinition>();
            TestEngine.SetField(scan, "scanShapeJSON", new TextAsset("[{\"x\":-2,\"y\":-1},{\"x\":2,\"y\":1}]"));
            TestEngine.SetField(scan, "scanGroups", new[] { new Model.Scan.ScanGroup(0) { BubbleLocations = locations } });
            var definition = ScriptableObject.CreateInstance<PowerUpComboDefinition>();
            TestEngine.SetField(definition, "powerupScanDefinition", scan);
            TestEngine.SetField(definition, "explosionEffectType", Animation.AnimationType.None);
            TestEngine.SetField(definition, "deathEffectType", Animation.AnimationType.None);
            return definition;
        }

        /// <summary>
        /// A shot of the type fired that comes to rest in the cell (its snap finds the cell under
        /// it), joins the board and is checked for matches; the reactions then run.
        /// </summary>
        private static Bubble Shoot(BubbleType type, int x, int y)
        {
            var data = new BubbleData(x, y, type);
            GameObject shot = BubbleFactory.GetFactory().Create(data);
            shot.transform.position = BubbleData.GetWorldPosition(x, y);
            var snap = shot.AddComponent<BubbleSnap>();
            GlobalState.EventService.Dispatch(new BubbleFiredEvent(shot));
            snap.CompleteSnap();
            Player.Run(10);
            return data.model;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AFlowerPotTakesTheColourOfTheFirstMatchNextToIt(bool poppedBeforeTheReveal)
        {
            // A flower pot hanging below row 3, beside its reds.
            Level level = EnterLevel(4, 4, BubbleType.Flower);
            Bubble pot = TestEngine.At(level, 4, 4);
            // The flower pot's prefab: the controller and its animator.
            var flower = pot.gameObject.AddComponent<FlowerPotController>();
            var animator = pot.gameObject.AddComponent<Animator>();
            TestEngine.SetField(flower, "animator", animator);
            flower.SetModel(pot);
            var colours = new List<string>();
            GlobalState.EventService.AddEventHandler<AddBubbleColorEvent>(e => colours.Add("+" + e.color));
            GlobalState.EventService.AddEventHandler<RemoveBubbleColorEvent>(e => colours.Add("-" + e.color));

            // The red shot beside it pops the reds above.
            Shoot(BubbleType.Red, 5, 4);
            Assert.False(TestEngine.At(level, 4, 3).IsAlive);
            Assert.Equal(new[] { "+Red" }, colours);
            Assert.Equal((int)BubbleColor.Red, animator.GetInteger("Color"));
            Assert.Equal(BubbleColor.None, pot.Color);

            // The reveal's animation ends by writing the colour to the pot; a pot destroyed
            // before that writes it as it goes.
            int reds = Level.levelState.currentPuzzleColorTotals[BubbleColor.Red];
            if (poppedBeforeTheReveal)
            {
                pot.Pop();
                Player.Run(10);
                Assert.True(animator.GetBool("Destroy"));
            }
            else
            {
                flower.FinishColorChange();
            }
            Assert.Equal(BubbleColor.Red, pot.Color);
            Assert.Equal(new[] { "+Red", "-Red" }, colours);
            // The level counts the pot's red while it is on the board.
            Assert.Equal(poppedBeforeTheReveal ? reds : reds + 1, Level.levelState.currentPuzzleColorTotals[BubbleColor.Red]);
        }

        [Fact]
        public void ADiscoBallBlastsItsAreaWhenAMatchPopsNextToIt()
        {
            Level level = EnterLevel(4, 4, BubbleType.DiscoBall);
            Bubble ball = TestEngine.At(level, 4, 4);
            // The disco ball's prefab: the controller with its blast (its own cell and the one up
            // to its left).
            var disco = ball.gameObject.AddComponent<DiscoBallController>();
            TestEngine.SetField(disco, "wx", Area(0f, 0f, -0.5f, 1f));
            Player.Frame();
            int activated = 0;
            GlobalState.EventService.AddEventHandler<ActivateObstaclePowerUpEvent>(() => activated++);

            Shoot(BubbleType.Red, 5, 4);

            Assert.False(TestEngine.At(level, 3, 3).IsAlive);
            Assert.False(ball.IsAlive);
            Assert.True(TestEngine.At(level, 2, 3).IsAlive);
            Assert.Equal(1, activated);
        }

        [Fact]
        public void APopperBlastsTheWayItPointsWhenHitAndTurnsRoundAfterEachShot()
        {
            Level level = EnterLevel(4, 3, BubbleType.PopperWest);
            Bubble popper = TestEngine.At(level, 4, 3);
            // The popper's prefab: its animator and the board power-up with one blast for each
            // way it can point, starting west.
            popper.gameObject.AddComponent<Animator>();
            var changeable = popper.gameObject.AddComponent<BubbleBoardChangeable>();
            PowerUpComboDefinition west = Area(-1f, 0f);
            TestEngine.SetField(changeable, "wx", west);
            TestEngine.SetField(changeable, "possibleDefinitions", new List<PowerUpComboDefinition>
            {
                west, Area(-0.5f, 1f), Area(0.5f, 1f), Area(1f, 0f), Area(0.5f, -1f), Area(-0.5f, -1f)
            });
            Player.Frame();

            // A shot fired elsewhere: at the end of its round the popper turns east.
            GlobalState.EventService.Dispatch(new BubbleFiredEvent(null));
            EndOfRoundPhaseEvent.Dispatch(EndOfRoundActivity.Nondestructive);
            Shoot(BubbleType.Blue, 4, 4);

            Assert.False(TestEngine.At(level, 5, 3).IsAlive);
            Assert.True(TestEngine.At(level, 3, 3).IsAlive);
        }

        [Theory]
        [InlineData(BubbleType.Blue, true)]
        [InlineData(BubbleType.Green, false)]
        public void AReplacerHitByItsColourTurnsBothSidesIntoItsTypeAndByAnotherOnlyOne(BubbleType shot, bool both)
        {
            Level level = EnterLevel(4, 3, BubbleType.Soap);
            // The replacer's prefab: the small area (left) and the big one (both sides), turning
            // bubbles into rocks, widened by blue.
            var replacer = TestEngine.At(level, 4, 3).gameObject.AddComponent<BubbleBoardReplacer>();
            TestEngine.SetField(replacer, "smallAreaDefinition", Area(-1f, 0f));
            TestEngine.SetField(replacer, "bigAreaDefinition", Area(-1f, 0f, 1f, 0f));
            TestEngine.SetField(replacer, "matchColor", BubbleColor.Blue);
            TestEngine.SetField(replacer, "targetType", BubbleType.Rock);
            Player.Frame();

            Shoot(shot, 4, 4);

            Assert.Equal(BubbleType.Rock, TestEngine.At(level, 3, 3).type);
            Assert.Equal(both ? BubbleType.Rock : BubbleType.Red, TestEngine.At(level, 5, 3).type);
            Assert.True(TestEngine.At(level, 5, 3).IsAlive);
        }

        [Fact]
        public void APinwheelTakesItsCyclesColourAndSpinsToTheNextAfterEachShot()
        {
            // The pinwheel's prefab, which the bubble factory's definition holds: the obstacle
            // with its animator (art: a controller) and the axle and blade sprites of each colour.
            var sprites = new Sprite[6];
            BubbleDefinition definition = null;
            System.Action givePrefab = () =>
            {
                var prefabs = new GameObject("Prefabs");
                prefabs.SetActive(false);
                var prefab = new GameObject("Pinwheel");
                prefab.transform.SetParent(prefabs.transform, false);
                var animator = prefab.AddComponent<Animator>();
                animator.runtimeAnimatorController = new RuntimeAnimatorController();
                var obstacle = prefab.AddComponent<ColorChangeObstacle>();
                TestEngine.SetField(obstacle, "animator", animator);
                TestEngine.SetField(obstacle, "deathAnimations", new[] { Animation.AnimationType.BluePop, Animation.AnimationType.RedPop, Animation.AnimationType.YellowPop,
                    Animation.AnimationType.GreenPop, Animation.AnimationType.PurplePop, Animation.AnimationType.PinkPop });
                for (int i = 0; i < sprites.Length; i++)
                {
                    sprites[i] = Resources.Load<Sprite>("Pinwheel" + i);
                }
                foreach (string part in new[] { "axle", "blades" })
                {
                    var renderer = new GameObject(part).AddComponent<SpriteRenderer>();
                    renderer.transform.SetParent(prefab.transform, false);
                    TestEngine.SetField(obstacle, part, new ColorChangeObstacle.SpriteSwapData { renderer = renderer, sprites = sprites });
                }
                definition = BubbleDefinition.Create(BubbleType.Pinwheel, BubbleColor.None, prefab);
                BubbleFactory.GetFactory().Bubbles.Insert(0, definition);
                Modifiers.BubbleModifierFactory.Clear();
            };
            try
            {
                // The level's data: the pinwheel on cycle 0, blue then yellow.
                Level level = EnterLevel(4, 4, BubbleType.Pinwheel, data =>
                {
                    data["puzzles"][0]["bubbles"].Last["modifiers"] = JArray.Parse("[{ \"type\": 7, \"data\": \"0\" }]");
                    data["puzzles"][0]["cycles"] = JArray.Parse("[{ \"colors\": [0, 2], \"puzzleLevel\": 0 }]");
                }, givePrefab);
                Bubble pinwheel = TestEngine.At(level, 4, 4);
                var blades = pinwheel.gameObject.transform.Find("blades").GetComponent<SpriteRenderer>();
                Assert.Equal(BubbleColor.Blue, pinwheel.Color);
                // Level 1's 14 blues and the pinwheel.
                Assert.Equal(15, Level.levelState.currentPuzzleColorTotals[BubbleColor.Blue]);
                Assert.Same(sprites[0], blades.sprite);

                GlobalState.EventService.Dispatch(new BubbleFiredEvent(null));
                EndOfRoundPhaseEvent.Dispatch(EndOfRoundActivity.Nondestructive);

                Assert.Equal(BubbleColor.Yellow, pinwheel.Color);
                Assert.Equal(14, Level.levelState.currentPuzzleColorTotals[BubbleColor.Blue]);
                Assert.True(GlobalState.Blockade.InputBlocked);
                // The spin's animation ends by showing the new colour.
                pinwheel.gameObject.GetComponent<ColorChangeObstacle>().SetNextColor();
                Assert.Same(sprites[2], blades.sprite);
                Assert.False(GlobalState.Blockade.InputBlocked);

                // Popped, it leaves the board once, with its colour's death (the animation
                // factory's art: a blank yellow pop).
                var yellowPop = ScriptableObject.CreateInstance<Animation.AnimationDefinition>();
                TestEngine.SetField(yellowPop, "type", Animation.AnimationType.YellowPop);
                TestEngine.SetField(yellowPop, "prefab", new GameObject("YellowPop"));
                var animations = ScriptableObject.CreateInstance<Animation.AnimationFactory>();
                TestEngine.SetField(animations, "definitions", new[] { yellowPop });
                TestEngine.SetField(Object.FindObjectOfType<AnimationProxy>(), "animationFactory", animations);
                int yellows = Level.levelState.currentPuzzleColorTotals[BubbleColor.Yellow];
                pinwheel.Pop();
                Player.Run(10);
                Assert.Equal(yellows - 1, Level.levelState.currentPuzzleColorTotals[BubbleColor.Yellow]);
                Assert.NotNull(pinwheel.gameObject.transform.Find("YellowPop(Clone)"));
            }
            finally
            {
                BubbleFactory.GetFactory().Bubbles.Remove(definition);
            }
        }

        [Theory]
        [InlineData(BubbleType.Red, true)]
        [InlineData(BubbleType.Blue, false)]
        public void AShotOnABoxingGlovePopsAndTheGlovePunchesFartherWhenTheShotIsItsColour(BubbleType shotType, bool far)
        {
            Level level = EnterLevel(4, 3, BubbleType.Red);
            Bubble bubble = TestEngine.At(level, 4, 3);
            // The glove's prefab under the bubble, pointing east: the controller, its view holder
            // and the red glove's view (the animator, the fist and its punch detector); the big
            // blast reaches the two cells east, the small one (a plain shot of another colour)
            // the first. The stand-in's animator moves nothing, so the fist (a trigger) stands
            // where the spring's animation carries it: a bubble east.
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var redGlove = new GameObject("RedGlove");
            redGlove.transform.SetParent(prefabs.transform, false);
            var gloveView = redGlove.AddComponent<BoxingGloveView>();
            TestEngine.SetField(gloveView, "animator", redGlove.AddComponent<Animator>());
            var fist = new GameObject("Fist");
            fist.transform.SetParent(redGlove.transform, false);
            fist.transform.localPosition = new Vector3(GlobalState.Instance.Config.bubbles.size, 0f);
            var fistCollider = fist.AddComponent<CircleCollider2D>();
            fistCollider.radius = 0.25f;
            fistCollider.isTrigger = true;
            fistCollider.enabled = false;
            TestEngine.SetField(gloveView, "fistCollider", fistCollider);
            TestEngine.SetField(fist.AddComponent<BoxingGlovePunchDetector>(), "fistCollider", fistCollider);
            var gloveObject = new GameObject("BoxingGloveBubble");
            gloveObject.transform.SetParent(bubble.gameObject.transform, false);
            var glove = gloveObject.AddComponent<BoxingGloveController>();
            var viewHolder = new GameObject("View");
            viewHolder.transform.SetParent(gloveObject.transform, false);
            TestEngine.SetField(glove, "view", viewHolder);
            TestEngine.SetField(glove, "redBubblePrefab", redGlove);
            TestEngine.SetField(glove, "smallAreaDefinition", Area(1f, 0f));
            TestEngine.SetField(glove, "bigAreaDefinition", Area(1f, 0f, 2f, 0f));
            TestEngine.SetField(glove, "CheckColorOnSnap", new List<BubbleType> { BubbleType.Blue, BubbleType.Red });
            Player.Frame();
            Assert.Equal(BubbleType.BoxingGlove, bubble.type);

            Bubble shot = Shoot(shotType, 4, 4);
            Assert.False(shot.IsAlive);
            Assert.True(GlobalState.Blockade.IsBlocked(Registry.BlockadeType.EndOfRound));
            // The glove built from the red view prefab springs after a moment.
            var shown = viewHolder.GetComponentInChildren<BoxingGloveView>();
            Assert.False(shown.GetComponentInChildren<CircleCollider2D>().enabled);
            Assert.True(TestEngine.At(level, 5, 3).IsAlive);

            // The fist, turned on as the glove springs, touches the body of the bubble east: the
            // physics step tells the detector, and the punch hits that bubble.
            Player.Run(40);
            Assert.True(shown.GetComponent<Animator>().GetBool("gloveSpring"));
            Assert.False(shown.GetComponentInChildren<CircleCollider2D>().enabled);
            Assert.False(TestEngine.At(level, 5, 3).IsAlive);
            Assert.Equal(far, !TestEngine.At(level, 6, 3).IsAlive);
            Assert.True(shown.GetComponent<Animator>().GetBool(far ? "bigExplosion" : "smallExplosion"));
            Assert.False(bubble.IsAlive);
            Assert.True(TestEngine.At(level, 3, 3).IsAlive);
            // The explosion's animation state ends the effect: the glove goes and the round may end.
            ScriptableObject.CreateInstance<BoxingGloveEffectsEnded>().OnStateEnter(viewHolder.GetComponentInChildren<Animator>(), default(AnimatorStateInfo), 0);
            Player.Frame();
            Assert.False(glove);
            Assert.False(GlobalState.Blockade.IsBlocked(Registry.BlockadeType.EndOfRound));
        }

        [Fact]
        public void ALevelsBoxingGloveTakesThePlaceOfTheBubblesLookPointingTheWayItsDataSays()
        {
            // The red bubble's prefab holds its sprite; the glove's asset is art (a blank here).
            BubbleDefinition definition = null;
            System.Action givePrefab = () =>
            {
                var prefabs = new GameObject("Prefabs");
                prefabs.SetActive(false);
                var prefab = new GameObject("Red");
                prefab.transform.SetParent(prefabs.transform, false);
                new GameObject("Sprite").AddComponent<SpriteRenderer>().transform.SetParent(prefab.transform, false);
                definition = BubbleDefinition.Create(BubbleType.Red, BubbleColor.Red, prefab);
                BubbleFactory.GetFactory().Bubbles.Insert(0, definition);
            };
            try
            {
                // The level's data: the red bubble at (4,3) is a glove pointing west.
                Level level = EnterLevel(4, 3, BubbleType.Red, data =>
                {
                    foreach (JToken bubble in data["puzzles"][0]["bubbles"])
                    {
                        if ((int)bubble["x"] == 4 && (int)bubble["y"] == 3)
                        {
                            bubble["modifiers"] = JArray.Parse("[{ \"type\": 14, \"data\": \"180\" }]");
                        }
                    }
                }, givePrefab);

                Bubble glove = TestEngine.At(level, 4, 3);
                Assert.Equal(BubbleType.BoxingGlove, glove.type);
                Assert.Null(glove.gameObject.GetComponentInChildren<SpriteRenderer>());
                Transform shown = glove.gameObject.transform.Find("BoxingGloveBubble");
                Assert.Equal(180f, shown.eulerAngles.z, 3);
                Assert.Equal(-1f, shown.localScale.y);
                Assert.Equal(BubbleType.Red, TestEngine.At(level, 5, 3).type);
            }
            finally
            {
                BubbleFactory.GetFactory().Bubbles.Remove(definition);
            }
        }
    }
}
