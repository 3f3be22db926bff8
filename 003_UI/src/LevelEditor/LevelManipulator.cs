/*
 * Keeps the level being edited and the board of one of its puzzles, held as bubble models and
 * their views in two dictionaries under the bubble's Key. LoadLevel and LoadPuzzleEvent fill the
 * board through SetBoard, and StorePuzzle writes it back into the puzzle before a switch or
 * GetLevelJSON. PerformAction sends a grid cell to the action object registered for the current
 * action type. BeginNewAction records the board for Undo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LevelEditor.Manipulator;
using Model;
using Modifiers;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor
{
    /// <summary>
    /// The centre of the level editor. It holds the level being edited and the board of its current
    /// puzzle (models and views by cell key), the chosen tool (action, bubble type, modifier) and
    /// the undo history. The actions are the classes marked [ManipulatorAction], found by
    /// reflection.
    /// </summary>
    public class LevelManipulator : MonoBehaviour
    {
        [SerializeField]
        private BubbleFactory bubbleFactory;
        [SerializeField]
        private RectTransform bubbleContainer;
        [SerializeField]
        private GameObject bubblePrefab;
        [SerializeField]
        private Text scoreLabel;
        [SerializeField]
        private int previewTextureSize = 64;
        [SerializeField]
        private float previewScale = 1f;

        /// <summary>
        /// One model per Key. In SetBoard, a later bubble with the same Key replaces the earlier
        /// one.
        /// </summary>
        private readonly Dictionary<int, BubbleData> models = new Dictionary<int, BubbleData>();
        /// <summary>
        /// Views under the same keys as models; CreateView destroys any view already stored at a
        /// key.
        /// </summary>
        private readonly Dictionary<int, GameObject> views = new Dictionary<int, GameObject>();
        /// <summary>
        /// Filled once per manipulator by scanning the assembly, with one action instance per
        /// action type.
        /// </summary>
        private readonly Dictionary<ManipulatorActionType, ManipulatorAction> actions = FindActions();
        /// <summary>
        /// Each entry is a board that Undo restores. Loading a level or a puzzle empties the stack,
        /// so Undo stays within the current puzzle.
        /// </summary>
        private readonly Stack<List<BubbleData>> undoStack = new Stack<List<BubbleData>>();
        /// <summary>
        /// Tools saved by PushState. PopState with nothing pushed makes Stack.Pop throw
        /// InvalidOperationException, so the calls must pair.
        /// </summary>
        private readonly Stack<Tuple<BubbleType, ManipulatorActionType, BubbleModifierInfo>> states =
            new Stack<Tuple<BubbleType, ManipulatorActionType, BubbleModifierInfo>>();
        /// <summary>
        /// Only rolls[0] is written back by StorePuzzle; LoadPuzzle starts the list with the
        /// puzzle's stored roll, if it has one.
        /// </summary>
        private List<List<PuzzleData.RollPair>> rolls = new List<List<PuzzleData.RollPair>>();
        /// <summary>
        /// Null until LoadLevel runs or Level first builds a level with one empty puzzle.
        /// </summary>
        private MutableLevelData level;
        private int puzzleIndex;
        /// <summary>
        /// Placing a bubble is the action until SetActionType changes it.
        /// </summary>
        private ManipulatorActionType actionType = ManipulatorActionType.PlaceBubble;
        private BubblePreviewUtility previewLookup;

        public Dictionary<int, BubbleData> Models
        {
            get { return this.models; }
        }

        public Dictionary<int, GameObject> Views
        {
            get { return this.views; }
        }

        public BubbleType BubbleType { get; private set; }

        public BubbleModifierInfo Modifier { get; private set; }

        public BubbleFactory BubbleFactory
        {
            get
            {
                if (this.bubbleFactory == null)
                {
                    // Used when no factory is assigned in the inspector.
                    this.bubbleFactory = BubbleFactory.GetFactory();
                }
                return this.bubbleFactory;
            }
        }

        public BubblePreviewUtility BubbleButtonPreviewLookup
        {
            get
            {
                if (this.previewLookup == null)
                {
                    // Built on first use with the serialized size and scale; later changes to
                    // those fields do not reach it.
                    this.previewLookup = new BubblePreviewUtility(this.previewTextureSize, this.previewScale);
                }
                return this.previewLookup;
            }
        }

        public int NumberOfPuzzles
        {
            get { return this.Level.Puzzles.Length; }
        }

        public List<RandomBubbleDefinition> Randoms
        {
            get { return this.CurrentPuzzle.Randoms; }
        }

        public List<ColorCycleDefinition> Dice
        {
            get { return this.CurrentPuzzle.Dice; }
        }

        /// <summary>
        /// The winning rolls of the current puzzle; the first is the one the puzzle stores.
        /// </summary>
        public List<List<PuzzleData.RollPair>> Rolls
        {
            get { return this.rolls; }
        }

        public int WinRate
        {
            get { return this.CurrentPuzzle.WinRate; }
            set { this.CurrentPuzzle.SetWinRate(value); }
        }

        public BoosterData[] Boosters
        {
            get { return this.Level.Boosters; }
            set { this.Level.Boosters = value; }
        }

        private MutableLevelData Level
        {
            get
            {
                if (this.level == null)
                {
                    // A fresh editor starts with one empty puzzle, so CurrentPuzzle has something
                    // to read at index 0.
                    this.level = new MutableLevelData { Puzzles = new PuzzleData[] { new MutablePuzzleData() } };
                }
                return this.level;
            }
        }

        private MutablePuzzleData CurrentPuzzle
        {
            // LoadLevel converts every puzzle with MutablePuzzleData.From, which this cast relies
            // on.
            get { return (MutablePuzzleData)this.Level.Puzzles[this.puzzleIndex]; }
        }

        public void SetBubbleType(BubbleType type)
        {
            this.BubbleType = type;
        }

        public void SetModifier(BubbleModifierInfo modifier)
        {
            this.Modifier = modifier;
        }

        public void SetActionType(ManipulatorActionType type)
        {
            this.actionType = type;
            // Only the action change is announced; SetBubbleType and SetModifier raise no event.
            GlobalState.EventService.Dispatch(new ActionChangedEvent());
        }

        /// <summary>
        /// Keeps the chosen tool, so code that switches it for a while can put it back with PopState.
        /// </summary>
        public void PushState()
        {
            this.states.Push(Tuple.Create(this.BubbleType, this.actionType, this.Modifier));
        }

        public void PopState()
        {
            var state = this.states.Pop();
            this.BubbleType = state.Item1;
            // Restores the action type without sending ActionChangedEvent, unlike SetActionType.
            this.actionType = state.Item2;
            this.Modifier = state.Item3;
        }

        /// <summary>
        /// Starts a new undo step: the board as it is now is what Undo goes back to.
        /// </summary>
        public void BeginNewAction()
        {
            // The snapshot is a list of CloneAt results, each at the bubble's own X and Y.
            this.undoStack.Push(this.models.Values.Select(b => b.CloneAt(b.X, b.Y)).ToList());
        }

        public void Undo()
        {
            // With no recorded step, Undo does nothing and sends no event.
            if (this.undoStack.Count > 0)
            {
                // The snapshot becomes the live models, and every view is rebuilt.
                this.SetBoard(this.undoStack.Pop());
                GlobalState.EventService.Dispatch(new LevelModifiedEvent());
            }
        }

        public void PerformAction(GridPosition gridCoord)
        {
            ManipulatorAction action;
            // An action type with no marked class does nothing.
            if (this.actions.TryGetValue(this.actionType, out action))
            {
                action.Perform(this, gridCoord);
            }
        }

        /// <summary>
        /// Shows the number of bubbles on the board.
        /// </summary>
        public void RecomputeScores()
        {
            if (this.scoreLabel != null)
            {
                // Example: 12 models on the board show "12".
                this.scoreLabel.text = this.models.Count.ToString();
            }
        }

        /// <summary>
        /// Drops the excluded connections that point at cells left empty (after bubbles moved).
        /// </summary>
        public void VerifyConnections()
        {
            foreach (BubbleData model in this.models.Values.Where(m => m.excludedConnections != null))
            {
                // Entries are keys; only keys still in models stay. Example: [5, 9] with only key
                // 5 on the board becomes [5].
                model.excludedConnections = model.excludedConnections.Where(this.models.ContainsKey).ToArray();
            }
            // Sent even when nothing was dropped.
            GlobalState.EventService.Dispatch(new LevelModifiedEvent());
        }

        /// <summary>
        /// The winning-roll groups of the other puzzles of the level.
        /// </summary>
        public IEnumerable<int> GetOtherWinningRandomIndexes()
        {
            // Example: with the current index 1, puzzle 0 rolling indexes 2 and 4 and puzzle 2
            // rolling 4 and 7, this yields 2, 4 and 7 once each. Puzzles with a null Roll are
            // skipped.
            return this.Level.Puzzles
                .Where((puzzle, index) => index != this.puzzleIndex && puzzle.Roll != null)
                .SelectMany(puzzle => puzzle.Roll.Select(pair => pair.index))
                .Distinct();
        }

        /// <summary>
        /// (Re)builds the view of the bubble at its cell: the preview of its type with the editor
        /// look of its modifiers.
        /// </summary>
        public GameObject CreateView(BubbleData model)
        {
            GameObject old;
            if (this.views.TryGetValue(model.Key, out old))
            {
                Destroy(old);
            }
            // Without a prefab, a bare object with a RectTransform and an Image stands in, so the
            // sprite step still finds an Image.
            GameObject view = this.bubblePrefab != null ? Instantiate(this.bubblePrefab) : new GameObject("Bubble", typeof(RectTransform), typeof(Image));
            // Example: a bubble at X 3, Y 4 is named "<type> 3,4".
            view.name = model.Type + " " + model.X + "," + model.Y;
            // Passing false keeps the local values, so the localPosition set next is relative to
            // the container.
            view.transform.SetParent(this.bubbleContainer != null ? this.bubbleContainer : this.transform, false);
            view.transform.localPosition = PlaceBubbleAction.GetBubbleLocation(model.X, model.Y);
            GameObject prefab = this.BubbleFactory.GetDefinition(model.Type).Prefab;
            Image image = view.GetComponentInChildren<Image>();
            // The sprite is set only when both the Image and the type's prefab exist.
            if (image != null && prefab != null)
            {
                image.sprite = this.BubbleButtonPreviewLookup.LookupSprite(prefab);
            }
            // Null modifiers count as none, and a repeated modifier type is applied once.
            foreach (BubbleModifierType type in (model.modifiers ?? new BubbleData.ModifierData[0]).Select(m => m.type).Distinct())
            {
                BubbleModifier modifier = BubbleModifierFactory.GetModifier(type);
                if (modifier != null)
                {
                    modifier.ApplyEditorModifications(model, view);
                }
            }
            this.views[model.Key] = view;
            return view;
        }

        /// <summary>
        /// Loads a level (its JSON as the game reads it) and shows its first puzzle.
        /// </summary>
        public void LoadLevel(string json)
        {
            this.level = JsonUtility.FromJson<MutableLevelData>(json);
            // Each puzzle is converted so CurrentPuzzle's cast to MutablePuzzleData holds.
            this.level.Puzzles = this.level.Puzzles.Select(MutablePuzzleData.From).ToArray();
            if (this.level.Puzzles.Length == 0)
            {
                // A level with no puzzles gets one empty puzzle, so LoadPuzzle(0) has one to show.
                this.level.Puzzles = new PuzzleData[] { new MutablePuzzleData() };
            }
            this.undoStack.Clear();
            this.LoadPuzzle(0);
            GlobalState.EventService.Dispatch(new LevelEditorLoadEvent());
        }

        /// <summary>
        /// The level as the game loads it, with the board being edited.
        /// </summary>
        public string GetLevelJSON()
        {
            // Stores the board first, so the current puzzle's edits are in the JSON.
            this.StorePuzzle();
            return JsonUtility.ToJson(this.Level);
        }

        protected void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, so a destroyed manipulator gets no
            // puzzle switches.
            GlobalState.EventService.AddEventHandler<LoadPuzzleEvent>(this.OnLoadPuzzle);
        }

        protected void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<LoadPuzzleEvent>(this.OnLoadPuzzle);
        }

        private void OnLoadPuzzle(LoadPuzzleEvent gameEvent)
        {
            // Stores the board into the puzzle being left before the index changes; otherwise its
            // edits would be lost.
            this.StorePuzzle();
            this.undoStack.Clear();
            this.LoadPuzzle(gameEvent.puzzleIndex);
        }

        private void LoadPuzzle(int index)
        {
            this.puzzleIndex = index;
            // Board models come from CloneAt, and StorePuzzle writes CloneAt results back rather
            // than the live models.
            this.SetBoard(this.CurrentPuzzle.Bubbles.Select(b => b.CloneAt(b.X, b.Y)));
            // Other winning rolls listed for the previous puzzle are dropped; only the stored roll
            // comes back.
            this.rolls = new List<List<PuzzleData.RollPair>>();
            if (this.CurrentPuzzle.Roll != null)
            {
                this.rolls.Add(this.CurrentPuzzle.Roll);
            }
            // Both events go out after the board and rolls are in place, so handlers read the new
            // puzzle.
            GlobalState.EventService.Dispatch(new RandomBubblesChangedEvent());
            GlobalState.EventService.Dispatch(new LevelModifiedEvent());
        }

        private void StorePuzzle()
        {
            // Sorted by Key, so the saved bubble order does not depend on dictionary order.
            this.CurrentPuzzle.SetBubbles(this.models.Values.OrderBy(b => b.Key).Select(b => b.CloneAt(b.X, b.Y)));
            // With no rolls, an empty list is stored.
            this.CurrentPuzzle.SetRoll(this.rolls.Count > 0 ? this.rolls[0] : new List<PuzzleData.RollPair>());
        }

        private void SetBoard(IEnumerable<BubbleData> bubbles)
        {
            foreach (GameObject view in this.views.Values)
            {
                Destroy(view);
            }
            this.views.Clear();
            // Every view is destroyed and both dictionaries are emptied before refilling, so no
            // view outlives its model.
            this.models.Clear();
            foreach (BubbleData bubble in bubbles)
            {
                this.models[bubble.Key] = bubble;
                this.CreateView(bubble);
            }
            // Refreshes the bubble count after every board replacement.
            this.RecomputeScores();
        }

        private static Dictionary<ManipulatorActionType, ManipulatorAction> FindActions()
        {
            var result = new Dictionary<ManipulatorActionType, ManipulatorAction>();
            // Only types in this class's own assembly are found.
            foreach (Type type in typeof(LevelManipulator).Assembly.GetTypes())
            {
                var attribute = type.GetCustomAttribute<ManipulatorActionAttribute>();
                if (attribute != null)
                {
                    // Activator.CreateInstance needs a parameterless constructor. If two classes
                    // declare the same action type, the one met later replaces the earlier.
                    result[attribute.ActionType] = (ManipulatorAction)Activator.CreateInstance(type);
                }
            }
            return result;
        }
    }
}
