/*
 * Tests for the shot, the snap, the launcher queue and the turn cycle, each driving real
 * components frame by frame through Player.Run and Player.RunUntil. Tests that only need a board
 * call StartLevel first, which starts the engine and sets up the camera, level state and loader by
 * hand. Tests that need a whole level use TestEngine.EnterLevel instead. Each test then sees the
 * game through event handlers registered on GlobalState.EventService, through model state such as
 * IsAlive, or through object positions.
 */
using System.Collections.Generic;
using Aiming;
using Caldevan.Model;
using Model;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shot, the snap and the launcher queue. No scene exists: each test builds what the level
    /// scene would hold (camera, loader, launcher) on plain objects.
    /// </summary>
    public class ShooterTests
    {
        /// <summary>
        /// A board bubble view, as a bubble prefab would carry.
        /// </summary>
        private sealed class View : BubbleModelBehaviour
        {
        }

        /// <summary>
        /// Starts the engine and runs three frames, then builds by hand the camera, level state and
        /// loader that the level scene would hold. The camera is orthographic with size 8 and
        /// tagged MainCamera. The level state is replaced with 10 remaining bubbles. The returned
        /// loader starts with an empty bubbleMap.
        /// </summary>
        private static LevelLoader StartLevel()
        {
            TestEngine.Start();
            Player.Run(3);
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.orthographicSize = 8f;
            camera.tag = "MainCamera";
            Level.levelState = new LevelState { remainingBubbles = 10 };
            return new GameObject("Bubbles").AddComponent<LevelLoader>();
        }

        /// <summary>
        /// Puts a bubble on the loader's board at cell (x, y) and returns its model. The view sits
        /// at the cell's world position, and the map entry is stored under the data's key, so
        /// anything that reads bubbleMap (such as ShotPath.Occupancy) treats the cell as filled.
        /// The data's type is always Red; only the model's colour comes from the argument.
        /// </summary>
        private static Bubble AddBoardBubble(LevelLoader loader, int x, int y, BubbleColor color)
        {
            var data = new BubbleData(x, y, BubbleType.Red);
            var view = new GameObject("Bubble").AddComponent<View>();
            view.transform.position = data.WorldPosition;
            // Bubbles in row 0 are marked as roots; every other row is not.
            var model = new Bubble(view.gameObject, data.Type, color) { IsRoot = y == 0 };
            view.SetModel(model);
            data.model = model;
            loader.bubbleMap[data.Key] = data;
            return model;
        }

        [Fact]
        public void ShotOffTheWallLandsWhereTheReflectedPathSays()
        {
            StartLevel();
            // Half the board's width: bubbles per row times bubble size, halved. The assert below
            // expects the right wall's hit at this x.
            float halfWidth = GlobalState.Instance.Config.bubbles.numPerRow * GlobalState.Instance.Config.bubbles.size / 2f;
            Vector3 origin = new Vector3(0f, -6f);
            Vector2 direction = new Vector2(1f, 1.5f);

            // The occupancy callback reports every cell as empty, so the path runs until it
            // reaches the ceiling row.
            ShotPath path = ShotPath.Trace(origin, direction, (x, y) => false);

            // Unfolded, the straight line meets the ceiling past the right wall; the bounce mirrors it.
            float ceiling = BubbleData.GetWorldPosition(0, 0).y;
            // The x where the unbounced line would cross the ceiling. For example, with the
            // ceiling at y 6, this is 0 + (1 / 1.5) × 12 = 8. When 8 lies past the wall, the
            // bounce mirrors it to 2 × halfWidth − 8.
            float unfolded = origin.x + direction.x / direction.y * (ceiling - origin.y);
            float mirrored = 2f * halfWidth - unfolded;
            // The three points are the origin, the wall hit and the end.
            Assert.Equal(3, path.Points.Count);
            Assert.Equal(halfWidth, path.Points[1].x, 2);
            Assert.Equal(0, path.CellY);
            // Compared to zero decimal places, because the shot ends on a cell centre, which only
            // rounds to the mirrored x.
            Assert.Equal(BubbleData.GetWorldPosition(path.CellX, 0).x, mirrored, 0);

            // Flown, the shot touches the wall once on its way.
            int touches = 0;
            GlobalState.EventService.AddEventHandler<BubbleWallTouchEvent>(() => touches++);
            new GameObject("Reactions").AddComponent<Reaction.ReactionLogic>();
            var shot = new GameObject("Shot").AddComponent<View>();
            shot.SetModel(new Bubble(shot.gameObject, BubbleType.Red, BubbleColor.Red));
            shot.transform.position = origin;
            shot.gameObject.AddComponent<BubbleSnap>().Launch(path);
            // The flight is over once the BubbleSnap component is gone; the test allows up to 300
            // frames.
            Assert.True(Player.RunUntil(() => shot.GetComponent<BubbleSnap>() == null, 300));
            Assert.Equal(1, touches);
        }

        [Fact]
        public void ShotThatMakesAGroupOfThreePopsIt()
        {
            LevelLoader loader = StartLevel();
            new GameObject("Reactions").AddComponent<Reaction.ReactionLogic>();
            // Two adjacent reds in row 0, and a blue two cells away that touches neither of them.
            Bubble left = AddBoardBubble(loader, 4, 0, BubbleColor.Red);
            Bubble right = AddBoardBubble(loader, 5, 0, BubbleColor.Red);
            Bubble other = AddBoardBubble(loader, 7, 0, BubbleColor.Blue);

            var shot = new GameObject("Shot").AddComponent<View>();
            shot.SetModel(new Bubble(shot.gameObject, BubbleType.Red, BubbleColor.Red));
            // The shot starts straight below cell (4, 1) and flies up. Occupancy(loader) lets the
            // path stop against the board bubbles.
            shot.transform.position = new Vector3(BubbleData.GetWorldPosition(4, 1).x, -6f);
            ShotPath path = ShotPath.Trace(shot.transform.position, Vector2.up, ShotPath.Occupancy(loader));
            shot.gameObject.AddComponent<BubbleSnap>().Launch(path);

            // The shot and the two reds make a group of three, so all of them pop. The blue one is
            // not part of the group and survives.
            Assert.True(Player.RunUntil(() => !left.IsAlive, 300));
            Assert.False(right.IsAlive);
            Assert.False(shot.Model.IsAlive);
            Assert.True(other.IsAlive);
        }

        [Fact]
        public void QueueGivesTheLevelsNextBubbleAndSwapExchangesThem()
        {
            StartLevel();
            var launcher = new GameObject("Launcher");
            var queue = launcher.AddComponent<BucketBubbleQueue>();
            var dispenser = launcher.AddComponent<BubbleDispenser>();
            // The first location added is the shooter slot and the second is the next slot, as the
            // Shooter and Next asserts show.
            dispenser.AddLocation(new GameObject("Shooter").transform);
            dispenser.AddLocation(new GameObject("Next").transform);
            var definition = new BubbleQueueDefinition();
            // One bucket per dispensed bubble. The asserts expect the first bucket to yield the
            // red shooter and the second the blue next bubble.
            definition.buckets.Add(new BubbleQueueDefinition.Bucket(0, 0, 1, 0, 0, 0));
            definition.buckets.Add(new BubbleQueueDefinition.Bucket(1, 0, 0, 0, 0, 0));
            // One frame passes after the components are added and before the swap handler is
            // registered and StartQueue is called.
            Player.Run(1);
            int swaps = 0;
            GlobalState.EventService.AddEventHandler<SwapBubblesEvent>(() => swaps++);

            dispenser.StartQueue(definition);
            GameObject red = dispenser.Shooter;
            GameObject blue = dispenser.Next;
            Assert.Equal(BubbleColor.Red, red.GetComponent<BubbleModelBehaviour>().Model.Color);
            Assert.Equal(BubbleColor.Blue, blue.GetComponent<BubbleModelBehaviour>().Model.Color);

            // Swap exchanges the objects themselves (Assert.Same), not just their colours, and
            // dispatches exactly one SwapBubblesEvent.
            dispenser.Swap();
            Assert.Same(blue, dispenser.Shooter);
            Assert.Same(red, dispenser.Next);
            Assert.Equal(1, swaps);
        }

        [Fact]
        public void LevelOnePlaysToAResultByAimingAndFiring()
        {
            Level level = TestEngine.EnterLevel();
            int fired = 0;
            int ready = 0;
            LevelCompleteEvent result = null;
            GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(() => fired++);
            GlobalState.EventService.AddEventHandler<ReadyForNextBubbleEvent>(() => ready++);
            GlobalState.EventService.AddEventHandler<LevelCompleteEvent>(gameEvent => result = gameEvent);

            // AutoPlayer aims and fires on its own; the test only watches events for up to 5000
            // frames.
            level.gameObject.AddComponent<AutoPlayer>();

            Assert.True(Player.RunUntil(() => result != null, 5000));
            Assert.True(fired > 0);
            // Each shot fired uses up one of the level's bubbles.
            Assert.Equal(Level.levelState.initialShotCount - fired, Level.levelState.remainingBubbles);
            // Every turn but the last ended with the next bubble ready.
            Assert.Equal(fired - 1, ready);
        }

        [Fact]
        public void AShotFiresAfterTwoPopupsInARow()
        {
            Level level = TestEngine.EnterLevel();
            var popups = GlobalState.PopupService;
            // Two popups are queued and closed in turn. The test waits until the service is
            // showing none before the AutoPlayer is added, which then has to fire within 100
            // frames.
            popups.Enqueue(new UI.Popup.GenericPopupConfig { title = "first" });
            popups.Enqueue(new UI.Popup.GenericPopupConfig { title = "second" });
            popups.CurrentPopup.Close();
            popups.CurrentPopup.Close();
            Assert.True(Player.RunUntil(() => !popups.Showing, 600));

            int fired = 0;
            GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(() => fired++);
            level.gameObject.AddComponent<AutoPlayer>();
            Assert.True(Player.RunUntil(() => fired > 0, 100));
        }

        /// <summary>
        /// An end-of-round activity that holds the round (as a whirlwind's animation does).
        /// </summary>
        private sealed class HeldRound : Registry.Blockade
        {
            /// <summary>
            /// A blockade of the EndOfRound type. While one is registered with
            /// GlobalState.Blockade, the turn stays active, as the asserts below check.
            /// </summary>
            public Registry.BlockadeType BlockadeType { get { return Registry.BlockadeType.EndOfRound; } }
        }

        [Fact]
        public void TheNextBubbleWaitsForTheEndOfRoundActivities()
        {
            TestEngine.EnterLevel();
            var held = new HeldRound();
            var activities = new List<EndOfRoundActivity>();
            // Records each end-of-round phase in order. During the Whirlwind phase it also
            // registers the held blockade.
            GlobalState.EventService.AddEventHandler<EndOfRoundPhaseEvent>(gameEvent =>
            {
                activities.Add(gameEvent.Activity);
                if (gameEvent.Activity == EndOfRoundActivity.Whirlwind)
                {
                    GlobalState.Blockade.Add(held);
                }
            });
            int ready = 0;
            GlobalState.EventService.AddEventHandler<ReadyForNextBubbleEvent>(() => ready++);

            // A fired event followed by a settled event stands in for a whole shot; the fired
            // event carries no bubble object.
            GlobalState.EventService.Dispatch(new BubbleFiredEvent(null));
            GlobalState.EventService.Dispatch(new BubbleSettledEvent());
            Player.Run(10);
            Assert.Equal(new[] { EndOfRoundActivity.Whirlwind, EndOfRoundActivity.Nondestructive, EndOfRoundActivity.Dice, EndOfRoundActivity.Shell }, activities);
            // All four phases ran, but the held blockade keeps the turn open, so no next bubble is
            // offered yet.
            Assert.Equal(0, ready);
            Assert.True(GlobalState.Blockade.TurnActive);

            // Once the blockade is removed, the turn closes within five frames and exactly one
            // ReadyForNextBubbleEvent follows.
            GlobalState.Blockade.Remove(held);
            Player.Run(5);
            Assert.Equal(1, ready);
            Assert.False(GlobalState.Blockade.TurnActive);
        }

        [Fact]
        public void TheViewPansDownToTheLowBoardAndBackUpAsItEmpties()
        {
            Level level = TestEngine.EnterLevel();
            Transform view = GameObject.Find("GameView").transform;
            // A bubble hanging in row 14 reaches below the touch line (3 units under the view's centre).
            Bubble low = AddBoardBubble(level.Loader, 4, 14, BubbleColor.Red);
            // The bubble's centre y minus 0.5.
            float lowest = low.gameObject.transform.position.y - 0.5f;

            GlobalState.EventService.Dispatch(new ReadyForNextBubbleEvent());
            Player.Run(300);
            // The view's centre must end between lowest + 2.8 and lowest + 3. That puts the touch
            // line (centre − 3) between lowest − 0.2 and lowest.
            Assert.InRange(view.position.y, lowest + 3f - 0.2f, lowest + 3f);

            // Removing the low bubble from the map alone is enough for the next
            // ReadyForNextBubbleEvent to bring the view back to y 0.
            level.Loader.bubbleMap.Remove(BubbleData.GetKey(4, 14));
            GlobalState.EventService.Dispatch(new ReadyForNextBubbleEvent());
            Player.Run(300);
            Assert.Equal(0f, view.position.y, 3);
        }
    }
}
