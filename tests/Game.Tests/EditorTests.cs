/*
 * Tests for the level editor that build its scene by hand and drive the LevelManipulator the way
 * the editor's panels do. Private fields are wired by name through TestEngine.SetField, in place
 * of links set in the inspector. Each test paints bubbles through Paint, then reads the
 * manipulator's Models and Views, which are keyed by BubbleData.GetKey(x, y). The tests cover
 * undo, rotating a selection, JSON round trips through both the game's loader and the editor, test
 * play into the Level scene and back, and the dice, booster, random-group and modifier panels.
 * Player.Run or Player.RunUntil is called between wiring a panel and reading what it built or
 * changed.
 */
using System.Collections.Generic;
using System.Linq;
using LevelEditor;
using LevelEditor.Boosters;
using LevelEditor.Manipulator;
using LevelEditor.Selection;
using LevelEditor.Views;
using Model;
using Model.Boosters;
using Sequence;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test builds its own editor objects, so all of the objects a test checks are ones it
    /// created itself.
    /// </summary>
    public class EditorTests
    {
        /// <summary>
        /// Builds what the level editor scene holds (no scene files exist): the manipulator, and
        /// the selection and rotator wired to it as the inspector would.
        /// </summary>
        private static LevelManipulator StartEditor(out EditorSelection selection, out SelectionRotator rotator)
        {
            // TestEngine.StartWithUser runs before anything else is created, so every later object
            // in the test belongs to the started engine.
            TestEngine.StartWithUser();
            var editor = new GameObject("LevelEditor", typeof(RectTransform));
            var manipulator = editor.AddComponent<LevelManipulator>();
            selection = editor.AddComponent<EditorSelection>();
            // SetField assigns a component's field by its name, as the scene's inspector links
            // would, so these strings must match the component's own field names exactly.
            TestEngine.SetField(selection, "manipulator", manipulator);
            TestEngine.SetField(selection, "highlightPrefab", new GameObject("Highlight", typeof(RectTransform)));
            rotator = editor.AddComponent<SelectionRotator>();
            // The rotator is given only the selection, not the manipulator, so it reaches the
            // board through the selection set up two lines above.
            TestEngine.SetField(rotator, "selection", selection);
            return manipulator;
        }

        /// <summary>
        /// BeginNewAction comes before PerformAction on every call, so each paint is its own step
        /// in the undo history. PaintThenUndoRestoresTheBoard depends on this, because it undoes
        /// two paints with two separate Undo calls.
        /// </summary>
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
            // Painting Red over Blue on the same cell gives two undo steps: the first Undo brings
            // back Blue, and the second empties the cell.
            Paint(manipulator, BubbleType.Blue, 2, 1);
            Paint(manipulator, BubbleType.Red, 2, 1);
            Assert.Equal(BubbleType.Red, manipulator.Models[BubbleData.GetKey(2, 1)].Type);

            manipulator.Undo();
            Assert.Equal(BubbleType.Blue, manipulator.Models[BubbleData.GetKey(2, 1)].Type);
            manipulator.Undo();
            // Views must be empty as well as Models, so undoing a placement also removes the
            // bubble's view.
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
            // The order of Add matters: the first bubble added, (2, 2), is the pivot and keeps its
            // cell and colour.
            selection.Add(2, 2);
            selection.Add(3, 2);

            // The right neighbour (offset 1, 0) turned by 60 degrees lands one row down, half a
            // bubble left: cell (2, 3) on that odd row.
            rotator.RotateClockwise();

            Assert.Equal(BubbleType.Blue, manipulator.Models[BubbleData.GetKey(2, 2)].Type);
            Assert.Equal(BubbleType.Red, manipulator.Models[BubbleData.GetKey(2, 3)].Type);
            // The old cell (3, 2) must be empty afterwards, so a rotation moves the bubble rather
            // than copying it.
            Assert.False(manipulator.Models.ContainsKey(BubbleData.GetKey(3, 2)));

            // Rows lie 0.866 of a bubble apart, so a bubble six rows below the pivot (8, 0) turns
            // to (3, 3), on the line through the pivot at 60 degrees.
            selection.Clear();
            // As a worked number, six rows of 0.866 put the Green bubble 5.196 below the pivot.
            // Turned 60 degrees, that distance splits into 2.598 down, which is three rows, and
            // 4.5 across.
            Paint(manipulator, BubbleType.Yellow, 8, 0);
            Paint(manipulator, BubbleType.Green, 8, 6);
            selection.Add(8, 0);
            selection.Add(8, 6);
            rotator.RotateClockwise();
            Assert.Equal(BubbleType.Green, manipulator.Models[BubbleData.GetKey(3, 3)].Type);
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
            // GetLevelJSON serialises the board. The same string is read below by both the game's
            // LevelLoader and the editor's own LoadLevel.
            string json = manipulator.GetLevelJSON();

            // The game's loader builds the board from it (its scene holds a camera).
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            // Camera.main only returns a camera tagged MainCamera, so the tag is set as well as
            // the component.
            camera.tag = "MainCamera";
            camera.orthographicSize = 8;
            var loader = new GameObject("Loader").AddComponent<LevelLoader>();
            loader.LoadLevel(json);
            // The game's bubbleMap uses the same GetKey keys as the editor's Models, so painted
            // cells can be compared cell by cell.
            Assert.Equal(BubbleType.Blue, loader.bubbleMap[BubbleData.GetKey(0, 0)].Type);
            Assert.Equal(BubbleType.Red, loader.bubbleMap[BubbleData.GetKey(1, 0)].Type);
            Assert.Equal(BubbleType.Yellow, loader.bubbleMap[BubbleData.GetKey(0, 1)].Type);

            manipulator.LoadLevel(json);
            // A count of 3 shows the JSON holds exactly the three painted bubbles and nothing
            // else.
            Assert.Equal(3, manipulator.Models.Count);
            Assert.Equal(BubbleType.Yellow, manipulator.Models[BubbleData.GetKey(0, 1)].Type);
        }
    

        /// <summary>
        /// Builds what the LevelEditor scene holds: a camera and the editor with its manipulator,
        /// rope pre-simulation (loader, bubble container, progress bar) and confirm panel.
        /// </summary>
        internal static LevelManipulator BuildEditorScene(out LevelEditor.LevelEditor editor)
        {
            // This helper builds its own camera, because
            // TestPlayLoadsTheEditedLevelAndReturnBringsItBack calls it twice, the second time
            // after the scene has changed.
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.orthographicSize = 8;
            var root = new GameObject("LevelEditor", typeof(RectTransform));
            var manipulator = root.AddComponent<LevelManipulator>();
            var simulation = root.AddComponent<LevelSimulation>();
            // LevelSimulation gets its own loader, bubble parent and progress Image, separate from
            // the editor's manipulator.
            TestEngine.SetField(simulation, "loader", new GameObject("SimulationLoader").AddComponent<SimulationLevelLoader>());
            TestEngine.SetField(simulation, "bubbles", new GameObject("Bubbles"));
            TestEngine.SetField(simulation, "progressBar", new GameObject("Progress", typeof(RectTransform)).AddComponent<Image>());
            TestEngine.SetField(simulation, "scale", 4);
            TestEngine.SetField(simulation, "runTime", 8);
            editor = root.AddComponent<LevelEditor.LevelEditor>();
            TestEngine.SetField(editor, "manipulator", manipulator);
            TestEngine.SetField(editor, "simulation", simulation);
            TestEngine.SetField(editor, "confirmPanel", new GameObject("Confirm"));
            // One Player.Run happens before returning, so callers get an editor that has already
            // run once.
            Player.Run(1);
            return manipulator;
        }

        [Fact]
        public void TestPlayLoadsTheEditedLevelAndReturnBringsItBack()
        {
            TestEngine.StartWithUser();
            Player.Run(2);
            // The LevelEditorState object, holding the Level_1 text resource, exists before
            // BuildEditorScene is called.
            new GameObject("LevelEditorState").AddComponent<LevelEditorState>().LevelData =
                Resources.Load<TextAsset>("Level_1").text;
            LevelEditor.LevelEditor editor;
            LevelManipulator manipulator = BuildEditorScene(out editor);
            Paint(manipulator, BubbleType.Purple, 0, 0);

            // TestPlay is followed by a wait of at most 600 runs for the active scene to become
            // "Level". RunUntil reports failure as false, which the assertion turns into a test
            // failure.
            editor.TestPlay();
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Level", 600));
            Level level = LevelScene.Build();
            // The wait for a SlideoutInstance is the level's intro notice from the comment below.
            // The return to the editor happens while that notice is up.
            Assert.True(Player.RunUntil(() => Object.FindObjectOfType<Slideout.SlideoutInstance>() != null, 10));
            // The Purple bubble painted just before TestPlay is found in the played level's
            // bubbleMap, so unsaved edits are carried into test play.
            Assert.Equal(BubbleType.Purple, level.Loader.bubbleMap[BubbleData.GetKey(0, 0)].Type);

            // Left while the level's intro notice shows: the level being left neither starts nor fails.
            int starts = 0;
            // The handler counts only TutorialProgressEvents whose trigger is LevelStart. It is
            // registered on the Persistent event service, so it still counts after the scene
            // changes.
            GlobalState.EventService.Persistent.AddEventHandler<FTUE.TutorialProgressEvent>(e => starts += e.trigger == FTUE.TutorialTrigger.LevelStart ? 1 : 0);
            // Standard output and error both go into one StringWriter, so any exception text
            // printed during the return ends up in log.
            var log = new System.IO.StringWriter();
            System.IO.TextWriter output = System.Console.Out;
            System.IO.TextWriter errors = System.Console.Error;
            System.Console.SetOut(log);
            System.Console.SetError(log);
            // The finally block restores the console even if an assertion inside fails, so later
            // tests do not write into this log.
            try
            {
                // GiveLoadingScreen is called before Return. The return then needs up to 600 runs
                // to reach the LevelEditor scene, plus two more runs.
                TestEngine.GiveLoadingScreen();
                Object.FindObjectOfType<ReturnToEditor>().Return();
                Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "LevelEditor", 600));
                Player.Run(2);
            }
            finally
            {
                System.Console.SetOut(output);
                System.Console.SetError(errors);
            }
            // Zero starts means that leaving during the intro notice never began the level. No
            // "Exception" in the log means nothing failed loudly on the way out.
            Assert.Equal(0, starts);
            Assert.DoesNotContain("Exception", log.ToString());
            // The editor is rebuilt because the scene changed. The Purple bubble at (0, 0) must
            // appear in the new manipulator's Models.
            manipulator = BuildEditorScene(out editor);
            Assert.Equal(BubbleType.Purple, manipulator.Models[BubbleData.GetKey(0, 0)].Type);
            Player.Run(1);
            // One run after the rebuild, no ReturnToEditor component is left in the editor scene.
            Assert.Null(Object.FindObjectOfType<ReturnToEditor>());
        }

        /// <summary>
        /// Starts the editor as above, with a holder for the prefabs (art) the test builds: inactive,
        /// so they never run themselves.
        /// </summary>
        private static LevelManipulator StartEditor(out Transform prefabs)
        {
            EditorSelection selection;
            SelectionRotator rotator;
            LevelManipulator manipulator = StartEditor(out selection, out rotator);
            var holder = new GameObject("Prefabs");
            // The holder is deactivated before any prefab is parented under it, so every prefab
            // built here starts inactive.
            holder.SetActive(false);
            prefabs = holder.transform;
            return manipulator;
        }

        private static GameObject Part(string name, Transform parent)
        {
            var part = new GameObject(name, typeof(RectTransform));
            // SetParent with false keeps the part's local position, rotation and scale instead of
            // its world ones.
            part.transform.SetParent(parent, false);
            return part;
        }

        /// <summary>
        /// A drop-down's item prefab (art): a button with its text.
        /// </summary>
        private static Button TextButton(Transform prefabs)
        {
            var button = Part("Item", prefabs).AddComponent<Button>();
            // The Text sits on a child, which is what the drop-down tests rely on when they pick
            // an item by b.GetComponentInChildren<Text>().text.
            Part("Text", button.transform).AddComponent<Text>();
            return button;
        }

        private static string Label(LevelManipulator manipulator, int x, int y)
        {
            // The label is the text of the TextMesh on the bubble view's child named "Modifier
            // Text". The view is looked up by the same GetKey key as the models.
            return manipulator.Views[BubbleData.GetKey(x, y)].transform.Find("Modifier Text").GetComponent<TextMesh>().text;
        }

        [Fact]
        public void DiceArePlacedLoadedAndDeletedWithTheLaterDiceRenumbered()
        {
            Transform prefabs;
            LevelManipulator manipulator = StartEditor(out prefabs);
            // The scene's dice panel; its row prefab (art) holds the dice number.
            var row = Part("Dice", prefabs).AddComponent<MysteryColorCycle>();
            TestEngine.SetField(row, "indexText", Part("Number", row.transform).AddComponent<Text>());
            var panel = new GameObject("DicePanel", typeof(RectTransform)).AddComponent<DiceBubblePanel>();
            TestEngine.SetField(panel, "manipulator", manipulator);
            TestEngine.SetField(panel, "rowPrefab", row);
            TestEngine.SetField(panel, "content", panel.transform);
            // One run lets the panel set itself up before bubbles are painted and dice added.
            Player.Run(1);
            Paint(manipulator, BubbleType.Blue, 0, 0);
            Paint(manipulator, BubbleType.Red, 1, 0);
            Paint(manipulator, BubbleType.Yellow, 2, 0);
            panel.Add();
            panel.Add();
            MysteryColorCycle[] dice = panel.GetComponentsInChildren<MysteryColorCycle>();
            // Activate is followed by PerformAction without a new BeginNewAction. Die 1 goes onto
            // (1, 0) and die 2 onto (2, 0); the Blue bubble at (0, 0) gets no die.
            dice[0].Activate();
            manipulator.PerformAction(new GridPosition(1, 0));
            dice[1].Activate();
            manipulator.PerformAction(new GridPosition(2, 0));

            // The dice survive a save and load. Views stays at 3, and the labels keep their order:
            // D1 at (1, 0) and D2 at (2, 0).
            manipulator.LoadLevel(manipulator.GetLevelJSON());
            Assert.Equal(3, manipulator.Views.Count);
            Assert.Equal("D1", Label(manipulator, 1, 0));
            Assert.Equal("D2", Label(manipulator, 2, 0));

            Player.Run(1);
            // Deleting the first die removes its bubble at (1, 0) entirely. The later die at (2,
            // 0) is renumbered from D2 to D1.
            panel.GetComponentsInChildren<MysteryColorCycle>()[0].Delete();
            Assert.False(manipulator.Models.ContainsKey(BubbleData.GetKey(1, 0)));
            Assert.Equal("D1", Label(manipulator, 2, 0));
        }

        [Fact]
        public void BoosterPanelHasAPickerPerPreLevelSlotAndAPickedBoosterGoesIntoItsSlot()
        {
            Transform prefabs;
            LevelManipulator manipulator = StartEditor(out prefabs);
            // The picker prefab (art): its label, icon and closed drop-down of booster items.
            var picker = Part("BoosterPicker", prefabs).AddComponent<BoosterPicker>();
            GameObject dropDown = Part("DropDown", picker.transform);
            dropDown.SetActive(false);
            // The drop-down starts inactive, and its item prefab is a TextButton, so each booster
            // item can be found by its text.
            TestEngine.SetField(dropDown.AddComponent<BoosterDropDown>(), "itemPrefab", TextButton(prefabs));
            TestEngine.SetField(picker, "dropDown", dropDown.GetComponent<BoosterDropDown>());
            TestEngine.SetField(picker, "label", Part("Label", picker.transform).AddComponent<Text>());
            TestEngine.SetField(picker, "image", Part("Icon", picker.transform).AddComponent<Image>());
            // The scene's pre-level panel: one slot per pre-level booster of the level's popup.
            var panel = new GameObject("PreLevelBoosters", typeof(RectTransform)).AddComponent<BoosterUsagePanel>();
            TestEngine.SetField(panel, "usage", BoosterUsage.PreLevel);
            // maxBoosters of 2 with usage PreLevel gives one picker per slot, so exactly two
            // pickers are expected below.
            TestEngine.SetField(panel, "maxBoosters", 2);
            TestEngine.SetField(panel, "boosterFactory", ScriptableObject.CreateInstance<BoosterFactory>());
            TestEngine.SetField(panel, "prefab", picker);
            // BoosterType.None is in the allowed list. An untouched slot keeps None, as the final
            // assertion shows for the first slot.
            TestEngine.SetField(panel, "allowedTypes", new List<BoosterType> { BoosterType.None, BoosterType.SuperAim, BoosterType.Fireworks });
            Player.Run(1);

            BoosterPicker[] pickers = panel.GetComponentsInChildren<BoosterPicker>();
            Assert.Equal(2, pickers.Length);
            // Toggle opens the second picker's drop-down. Clicking the button labelled "Fireworks"
            // then writes Fireworks into index 1 of the PreLevel entry's boosters.
            pickers[1].Toggle();
            pickers[1].GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>().text == "Fireworks").onClick.Invoke();
            Assert.Equal(new[] { BoosterType.None, BoosterType.Fireworks }, manipulator.Boosters.Single(b => b.usage == BoosterUsage.PreLevel).boosters);
        }

        [Fact]
        public void ARandomGroupWeighsTheSixColoursAndJoinsTheWinningRoll()
        {
            Transform prefabs;
            LevelManipulator manipulator = StartEditor(out prefabs);
            Paint(manipulator, BubbleType.Rock, 0, 0);
            // The colours' bubble prefabs (art) show a sprite.
            foreach (BubbleType colour in BaseBubbleQueue.LAUNCHER_BUBBLE_TYPES)
            {
                // Each launcher colour's definition gets a prefab with a SpriteRenderer, which the
                // weight elements display.
                TestEngine.SetField(manipulator.BubbleFactory.GetDefinition(colour), "prefab", new GameObject(colour.ToString(), typeof(SpriteRenderer)));
            }
            // The weight field, random group and winning roll row prefabs (art).
            GameObject weight = Part("Weight", prefabs);
            weight.AddComponent<InputField>();
            TestEngine.SetField(weight.AddComponent<BubbleWeightElement>(), "text", Part("Text", weight.transform).AddComponent<Text>());
            var group = Part("Group", prefabs).AddComponent<RandomBubbleGroup>();
            // The three Text fields are set by name in a loop, and each child is named after the
            // field it fills.
            foreach (string text in new[] { "label", "countText", "rollTypeText" })
            {
                TestEngine.SetField(group, text, Part(text, group.transform).AddComponent<Text>());
            }
            TestEngine.SetField(group, "winnerMark", Part("Winner", group.transform).AddComponent<Image>());
            TestEngine.SetField(group, "exclusionContainer", Part("Exclusions", group.transform).transform);
            group.DeleteButton = Part("Delete", group.transform).AddComponent<Button>();
            group.MoveUpButton = Part("Up", group.transform).AddComponent<Button>();
            group.MoveDownButton = Part("Down", group.transform).AddComponent<Button>();
            var roll = Part("Roll", prefabs).AddComponent<RandomWinningRollGroup>();
            TestEngine.SetField(roll, "groupLabel", Part("Label", roll.transform).AddComponent<Text>());
            // RandomBubbleGroup and RandomWinningRollGroup are both BubbleWeightEditors, so their
            // weight container and element prefab are wired the same way.
            foreach (BubbleWeightEditor editor in new BubbleWeightEditor[] { group, roll })
            {
                TestEngine.SetField(editor, "elementContainer", Part("Weights", editor.transform).GetComponent<RectTransform>());
                TestEngine.SetField(editor, "elementPrefab", weight);
            }
            // The scene's random panel with its groups, winning roll (and win rate) and seed.
            new GameObject("RandomPreviewer").AddComponent<RandomPreviewer>();
            var panel = new GameObject("Randoms", typeof(RectTransform)).AddComponent<RandomBubblePanel>();
            GameObject rolls = Part("Rolls", panel.transform);
            // The WinRate InputField is created under the rolls content, next to where the
            // winning-roll rows go.
            Part("WinRate", rolls.transform).AddComponent<InputField>();
            TestEngine.SetField(panel, "manipulator", manipulator);
            TestEngine.SetField(panel, "groupPrefab", group.gameObject);
            TestEngine.SetField(panel, "rollPrefab", roll.gameObject);
            TestEngine.SetField(panel, "randomsContent", Part("Groups", panel.transform).GetComponent<RectTransform>());
            TestEngine.SetField(panel, "rollsContent", rolls.GetComponent<RectTransform>());
            TestEngine.SetField(panel, "seedField", Part("Seed", panel.transform).AddComponent<InputField>());
            // Two runs let the panel build its first group, which the test reads next.
            Player.Run(2);

            RandomBubbleGroup first = panel.GetComponentInChildren<RandomBubbleGroup>();
            BubbleWeightElement[] weights = first.GetComponentsInChildren<BubbleWeightElement>();
            Assert.Equal(6, weights.Length);
            // Ending an edit with "5" on the third weight element sets weights[2] of the first
            // random group to 5. The field text also shows "5" afterwards.
            weights[2].GetComponent<InputField>().onEndEdit.Invoke("5");
            Assert.Equal(5, manipulator.Randoms[0].weights[2]);
            Assert.Equal("5", weights[2].GetComponent<InputField>().text);

            // After AddToWinningRoll and one run, a winning-roll row exists with six weights.
            // Rolls[0] holds a single entry pointing at group index 0, the first group.
            first.AddToWinningRoll();
            Player.Run(1);
            RandomWinningRollGroup winner = panel.GetComponentInChildren<RandomWinningRollGroup>();
            Assert.Equal(6, winner.GetComponentsInChildren<BubbleWeightElement>().Length);
            Assert.Equal(0, manipulator.Rolls[0].Single().index);
        }

        [Fact]
        public void ABoxingGlovePickedInTheOthersTabIsPlacedFacingTheChosenDirection()
        {
            Transform prefabs;
            LevelManipulator manipulator = StartEditor(out prefabs);
            Paint(manipulator, BubbleType.Blue, 3, 2);
            // The palette's button, tab button and list prefabs (art).
            GameObject bubbleButton = Part("BubbleButton", prefabs);
            bubbleButton.AddComponent<Image>();
            bubbleButton.AddComponent<Toggle>();
            // The scene's secondary palette with its Others tab, whose attributes panel holds the
            // direction picker and its closed drop-down of direction items.
            var palette = new GameObject("Modes", typeof(RectTransform), typeof(TabSwitcher)).AddComponent<EditorSecondaryCategoryPopulator>();
            GameObject tabs = Part("Tabs", palette.transform);
            // TabSwitcher's tab container and the palette's button container are the same Tabs
            // object. That is why the glove's toggle is later found at "Others/BoxingGlove" under
            // tabs.
            TestEngine.SetField(palette.GetComponent<TabSwitcher>(), "tabContainer", tabs.transform);
            TestEngine.SetField(palette, "buttonContainer", tabs.transform);
            TestEngine.SetField(palette, "categoryContainer", Part("Categories", palette.transform).transform);
            TestEngine.SetField(palette, "listPrefab", Part("List", prefabs));
            TestEngine.SetField(palette, "bubbleButtonPrefab", bubbleButton);
            TestEngine.SetField(palette, "categoryButtonPrefab", TextButton(prefabs).gameObject);
            TestEngine.SetField(palette, "manipulator", manipulator);
            TestEngine.SetField(palette, "modifierList", Resources.Load<Modifiers.BubbleModifierList>("BubbleModifierList"));
            TestEngine.SetField(palette, "bossPanel", Part("Boss", tabs.transform));
            var others = Part("OthersPanel", palette.transform).AddComponent<OthersPanel>();
            var attributes = Part("Attributes", others.transform).AddComponent<BubbleAttributesPanel>();
            // The attributes panel starts inactive. The Others panel holds it, and it in turn
            // holds the direction picker.
            attributes.gameObject.SetActive(false);
            TestEngine.SetField(others, "attributesPanel", attributes);
            var direction = Part("Direction", attributes.transform).AddComponent<BubbleDirectionPicker>();
            TestEngine.SetField(attributes, "bubbleDirectionPicker", direction);
            TestEngine.SetField(direction, "label", Part("Label", direction.transform).AddComponent<Text>());
            GameObject directions = Part("DropDown", direction.transform);
            // The direction drop-down also starts inactive until direction.Toggle opens it.
            directions.SetActive(false);
            TestEngine.SetField(directions.AddComponent<BubbleDirectionDropDown>(), "itemPrefab", TextButton(prefabs));
            TestEngine.SetField(direction, "dropDown", directions.GetComponent<BubbleDirectionDropDown>());
            TestEngine.SetField(palette, "othersPanel", others);
            Player.Run(1);

            // Turning on the BoxingGlove toggle selects that modifier for painting. The run that
            // follows lets the selection take effect before the direction is picked.
            tabs.transform.Find("Others/BoxingGlove").GetComponent<Toggle>().isOn = true;
            Player.Run(1);
            direction.Toggle();
            directions.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>().text == "West").onClick.Invoke();
            manipulator.BeginNewAction();
            // The glove is placed onto the existing Blue bubble at (3, 2), so it becomes that
            // bubble's only modifier.
            manipulator.PerformAction(new GridPosition(3, 2));

            BubbleData.ModifierData glove = manipulator.Models[BubbleData.GetKey(3, 2)].modifiers.Single();
            Assert.Equal(BubbleModifierType.BoxingGlove, glove.type);
            // Choosing "West" is stored as the modifier data "180". The view is then checked for a
            // sprite on its "BoxingGlove Modifier" child and a y scale of -1.
            Assert.Equal("180", glove.data);
            GameObject view = manipulator.Views[BubbleData.GetKey(3, 2)];
            Assert.NotNull(view.transform.Find("BoxingGlove Modifier").GetComponent<Image>().sprite);
            Assert.Equal(-1f, view.transform.localScale.y);
        }
    }
}
