using LevelEditor;
using LevelEditor.Manipulator;
using LevelEditor.Selection;
using Model;
using Sequence;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Builds what the level editor scene holds (no scene files exist): the manipulator, and
        /// the selection and rotator wired to it as the inspector would.
        /// </summary>
        private static LevelManipulator StartEditor(out EditorSelection selection, out SelectionRotator rotator)
        {
            TestEngine.StartWithUser();
            var editor = new GameObject("LevelEditor", typeof(RectTransform));
            var manipulator = editor.AddComponent<LevelManipulator>();
            selection = editor.AddComponent<EditorSelection>();
            TestEngine.SetField(selection, "manipulator", manipulator);
            TestEngine.SetField(selection, "highlightPrefab", new GameObject("Highlight", typeof(RectTransform)));
            rotator = editor.AddComponent<SelectionRotator>();
            TestEngine.SetField(rotator, "selection", selection);
            return manipulator;
        }

        private static void Paint(LevelManipulator manipulator, BubbleType type, int x, int y)
        {
            manipulator.SetBubbleType(type);
            manipulator.SetActionType(ManipulatorActionType.PlaceBubble);
            manipulator.BeginNewAction();
            manipulator.PerformAction(new GridPosition(x, y));
        }

        [Fact]
        public void PaintThenUndoRestoresTheBoard()
        {
            EditorSelection selection;
            SelectionRotator rotator;
            LevelManipulator manipulator = StartEditor(out selection, out rotator);
            Paint(manipulator, BubbleType.Blue, 2, 1);
            Paint(manipulator, BubbleType.Red, 2, 1);
            Assert.Equal(BubbleType.Red, manipulator.Models[BubbleData.GetKey(2, 1)].Type);

            manipulator.Undo();
            Assert.Equal(BubbleType.Blue, manipulator.Models[BubbleData.GetKey(2, 1)].Type);
            manipulator.Undo();
            Assert.Empty(manipulator.Models);
            Assert.Empty(manipulator.Views);
        }

        [Fact]
        public void RotatedSelectionTurnsSixtyDegreesAboutItsFirstBubble()
        {
            EditorSelection selection;
            SelectionRotator rotator;
            LevelManipulator manipulator = StartEditor(out selection, out rotator);
            Paint(manipulator, BubbleType.Blue, 2, 2);
            Paint(manipulator, BubbleType.Red, 3, 2);
            selection.Add(2, 2);
            selection.Add(3, 2);

            // The right neighbour (offset 1, 0) turned by 60 degrees lands one row down, half a
            // bubble left: cell (2, 3) on that odd row.
            rotator.RotateClockwise();

            Assert.Equal(BubbleType.Blue, manipulator.Models[BubbleData.GetKey(2, 2)].Type);
            Assert.Equal(BubbleType.Red, manipulator.Models[BubbleData.GetKey(2, 3)].Type);
            Assert.False(manipulator.Models.ContainsKey(BubbleData.GetKey(3, 2)));
        }

        [Fact]
        public void SavedLevelLoadsBackIntoTheSameBoard()
        {
            EditorSelection selection;
            SelectionRotator rotator;
            LevelManipulator manipulator = StartEditor(out selection, out rotator);
            Paint(manipulator, BubbleType.Blue, 0, 0);
            Paint(manipulator, BubbleType.Red, 1, 0);
            Paint(manipulator, BubbleType.Yellow, 0, 1);
            string json = manipulator.GetLevelJSON();

            // The game's loader builds the board from it (its scene holds a camera).
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.orthographicSize = 8;
            var loader = new GameObject("Loader").AddComponent<LevelLoader>();
            loader.LoadLevel(json);
            Assert.Equal(BubbleType.Blue, loader.bubbleMap[BubbleData.GetKey(0, 0)].Type);
            Assert.Equal(BubbleType.Red, loader.bubbleMap[BubbleData.GetKey(1, 0)].Type);
            Assert.Equal(BubbleType.Yellow, loader.bubbleMap[BubbleData.GetKey(0, 1)].Type);

            manipulator.LoadLevel(json);
            Assert.Equal(3, manipulator.Models.Count);
            Assert.Equal(BubbleType.Yellow, manipulator.Models[BubbleData.GetKey(0, 1)].Type);
        }
    

        /// <summary>
        /// Builds what the LevelEditor scene holds: a camera and the editor with its manipulator,
        /// rope pre-simulation (loader, bubble container, progress bar) and confirm panel.
        /// </summary>
        internal static LevelManipulator BuildEditorScene(out LevelEditor.LevelEditor editor)
        {
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.orthographicSize = 8;
            var root = new GameObject("LevelEditor", typeof(RectTransform));
            var manipulator = root.AddComponent<LevelManipulator>();
            var simulation = root.AddComponent<LevelSimulation>();
            TestEngine.SetField(simulation, "loader", new GameObject("SimulationLoader").AddComponent<SimulationLevelLoader>());
            TestEngine.SetField(simulation, "bubbles", new GameObject("Bubbles"));
            TestEngine.SetField(simulation, "progressBar", new GameObject("Progress", typeof(RectTransform)).AddComponent<Image>());
            TestEngine.SetField(simulation, "scale", 4);
            TestEngine.SetField(simulation, "runTime", 8);
            editor = root.AddComponent<LevelEditor.LevelEditor>();
            TestEngine.SetField(editor, "manipulator", manipulator);
            TestEngine.SetField(editor, "simulation", simulation);
            TestEngine.SetField(editor, "confirmPanel", new GameObject("Confirm"));
            Player.Run(1);
            return manipulator;
        }

        [Fact]
        public void TestPlayLoadsTheEditedLevelAndReturnBringsItBack()
        {
            TestEngine.StartWithUser();
            Player.Run(2);
            new GameObject("LevelEditorState").AddComponent<LevelEditorState>().LevelData =
                Resources.Load<TextAsset>("Level_1").text;
            LevelEditor.LevelEditor editor;
            LevelManipulator manipulator = BuildEditorScene(out editor);
            Paint(manipulator, BubbleType.Purple, 0, 0);

            editor.TestPlay();
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Level", 600));
            // What the Level scene holds (see BoardTests).
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.orthographicSize = 8;
            var view = new GameObject("GameView");
            view.AddComponent<WinLevel>();
            view.AddComponent<LoseLevel>();
            var level = new GameObject("Level").AddComponent<Level>();
            Player.Run(2);
            Assert.Equal(BubbleType.Purple, level.Loader.bubbleMap[BubbleData.GetKey(0, 0)].Type);

            TestEngine.GiveLoadingScreen();
            Object.FindObjectOfType<ReturnToEditor>().Return();
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "LevelEditor", 600));
            manipulator = BuildEditorScene(out editor);
            Assert.Equal(BubbleType.Purple, manipulator.Models[BubbleData.GetKey(0, 0)].Type);
            Player.Run(1);
            Assert.Null(Object.FindObjectOfType<ReturnToEditor>());
        }
    }
}
