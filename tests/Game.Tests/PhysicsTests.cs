using System.Linq;
using LevelEditor;
using Model;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// What the engine's 2D physics does for the game: contacts between the bubbles' bodies and
    /// the ropes' joints, in the fixed step. Bubble prefabs are art, so each test gives the
    /// definitions it needs the prefab they would hold.
    /// </summary>
    public sealed class PhysicsTests
    {
        [Fact]
        public void AFiredShotFliesIntoALeafsCellAndTouchingTheLeafPopsIt()
        {
            TestEngine.StartWithUser();
            float size = GlobalState.Instance.Config.bubbles.size;
            // The plain bubbles' prefabs: a body at rest and a solid circle; the leaf's: the
            // obstacle on a solid circle.
            foreach (BubbleType colour in new[] { BubbleType.Blue, BubbleType.Red, BubbleType.Yellow, BubbleType.Green, BubbleType.Purple, BubbleType.Pink })
            {
                GameObject prefab = ObstaclesTests.GivePrefab(colour);
                prefab.AddComponent<Rigidbody2D>().isKinematic = true;
                prefab.AddComponent<CircleCollider2D>().radius = size / 2f;
            }
            GameObject leafPrefab = ObstaclesTests.GivePrefab(BubbleType.Leaf);
            leafPrefab.AddComponent<LeafObstacle>();
            leafPrefab.AddComponent<CircleCollider2D>().radius = size / 2f;
            Level level = ObstaclesTests.Enter(ObstaclesTests.LevelOne(puzzle => ObstaclesTests.Cell(puzzle, 4, 3)["type"] = (int)BubbleType.Leaf));
            Bubble leaf = TestEngine.At(level, 4, 3);
            var aimLine = Object.FindObjectOfType<AimLine>();
            Assert.True(Player.RunUntil(() => aimLine.shooterBubble != null && !GlobalState.Blockade.InputBlocked, 100));

            // The player holds the pointer on the leaf: the path goes into its cell.
            Device.PointerPosition = Level.MainCamera.WorldToScreenPoint(leaf.gameObject.transform.position);
            Device.PointerHeld = true;
            Player.Run(3);
            Assert.Equal(4, aimLine.Path.CellX);
            Assert.Equal(3, aimLine.Path.CellY);

            // Let go, the shot flies; on touching the leaf it pops the leaf.
            Device.PointerHeld = false;
            Player.Frame();
            Assert.True(leaf.IsAlive);
            Assert.True(Player.RunUntil(() => !leaf.IsAlive, 100));
        }

        /// <summary>
        /// Saves in the level editor a board of blue bubbles in row 0 (at the given columns) with a
        /// red rope bubble at (4,1), and returns the offset the save gives the rope.
        /// </summary>
        private static Vector2 SavedRopeOffset(int[] anchors)
        {
            TestEngine.StartWithUser();
            Player.Run(2);
            // The red bubble's prefab: a body at rest and the performance manager, which the
            // pre-simulation asks to set a rope swinging.
            GameObject prefab = ObstaclesTests.GivePrefab(BubbleType.Red);
            prefab.AddComponent<Rigidbody2D>().isKinematic = true;
            prefab.AddComponent<BubblePerformanceManager>();
            JObject level = JObject.Parse(Resources.Load<TextAsset>("Level_1").text);
            var bubbles = new JArray(anchors.Select(x => new JObject { ["type"] = (int)BubbleType.Blue, ["x"] = x, ["y"] = 0 }));
            var modifier = new JObject { ["type"] = (int)BubbleModifierType.Rope, ["data"] = "0,0" };
            bubbles.Add(new JObject { ["type"] = (int)BubbleType.Red, ["x"] = 4, ["y"] = 1, ["modifiers"] = new JArray(modifier) });
            level["puzzles"][0]["bubbles"] = bubbles;
            var state = new GameObject("LevelEditorState").AddComponent<LevelEditorState>();
            state.LevelData = level.ToString();
            LevelEditor.LevelEditor editor;
            EditorTests.BuildEditorScene(out editor);

            string before = state.LevelData;
            editor.Save();
            Assert.True(Player.RunUntil(() => state.LevelData != before, 600));
            JToken rope = JObject.Parse(state.LevelData)["puzzles"][0]["bubbles"].First(b => (int)b["y"] == 1);
            float[] offset = ((string)rope["modifiers"][0]["data"]).Split(',').Select(float.Parse).ToArray();
            return new Vector2(offset[0], offset[1]);
        }

        [Fact]
        public void SavingALevelKeepsTheOffsetsItsRopesSettleToHangingFromTheirNeighbours()
        {
            // Tied to the bubble above-left alone, the rope hangs straight under it.
            Vector2 alone = SavedRopeOffset(new[] { 4 });
            Vector3 cell = BubbleData.GetWorldPosition(4, 1);
            float length = GlobalState.Instance.Config.bubbles.size * GlobalState.Instance.Config.rope.SlackMultiplier;
            Vector3 left = BubbleData.GetWorldPosition(4, 0);
            Assert.Equal(left.x - cell.x, alone.x, 2);
            Assert.Equal(left.y - length - cell.y, alone.y, 2);

            // Tied to both bubbles above, it hangs midway under them.
            Vector2 both = SavedRopeOffset(new[] { 4, 5 });
            Vector3 right = BubbleData.GetWorldPosition(5, 0);
            float half = (right.x - left.x) / 2f;
            Assert.Equal(left.x + half - cell.x, both.x, 2);
            Assert.Equal(left.y - Mathf.Sqrt(length * length - half * half) - cell.y, both.y, 2);
        }
    }
}
