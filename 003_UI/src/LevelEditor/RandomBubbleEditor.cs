/*
 * Edits the random-bubble groups of a level and keeps the board in step with them. The groups
 * list, the definitions list and the UI rows stay aligned by index. A bubble's Random modifier
 * data, each group's exclusions and the winning-roll pairs all refer to a group by that index. So
 * every remove or move renumbers all three before the board is redrawn. Redraws are debounced by a
 * countdown coroutine. RandomBubblePanel wires this editor to the winning-roll editor and to the
 * seeded RandomPreviewer.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using LevelEditor.Manipulator;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace LevelEditor
{
    /// <summary>
    /// Base for a list of UI rows built from one prefab under one content transform. The groups
    /// list holds rows in creation order, and subclasses treat a row's position in it as its index.
    /// </summary>
    public abstract class RandomGroupCollection<GroupType> where GroupType : Component
    {
        /// <summary>
        /// Rows are only added through CreateGroup and only removed through DeleteGroup, which keep
        /// this list and the row objects together.
        /// </summary>
        protected readonly List<GroupType> groups = new List<GroupType>();
        protected LevelManipulator manipulator;
        protected RectTransform content;
        protected GameObject prefab;
        public event Action OnInvalidate;
        public int Count
        {
            get
            {
                return groups.Count;
            }
        }
        protected abstract void InitializeGroup(GroupType group);

        public float RowHeight { get; set; }

        public RandomGroupCollection(LevelManipulator manipulator, GameObject prefab, RectTransform content)
        {
            this.manipulator = manipulator;
            this.content = content;
            this.prefab = prefab;
        }
        /// <summary>
        /// Always deletes index 0 until the list is empty, then raises OnInvalidate once rather
        /// than once per row.
        /// </summary>
        public void DeleteAll()
        {
            while (groups.Count > 0)
            {
                DeleteGroup(0);
            }
            Invalidate();
        }
        protected void Invalidate()
        {
            if (OnInvalidate != null)
            {
                OnInvalidate();
            }
        }

        /// <summary>
        /// The row is appended before InitializeGroup runs, so an override can read its own index
        /// as groups.Count - 1.
        /// </summary>
        protected void CreateGroup()
        {
            GameObject groupObj = UnityEngine.Object.Instantiate(prefab, content, false);
            GroupType group = groupObj.GetComponent<GroupType>();
            groups.Add(group);
            InitializeGroup(group);
        }
        /// <summary>
        /// Destroys the row's GameObject and drops it from the list. It raises no event, so callers
        /// must call Invalidate themselves.
        /// </summary>
        protected void DeleteGroup(int index)
        {
            GroupType group = groups[index];
            UnityEngine.Object.Destroy(group.gameObject);
            groups.RemoveAt(index);
        }
    }

    /// <summary>
    /// Mirrors each RandomBubbleDefinition as a RandomBubbleGroup row. definitions[i] and groups[i]
    /// always describe the same group.
    /// </summary>
    public sealed class RandomBubbleEditor : RandomGroupCollection<RandomBubbleGroup>
    {
        /// <summary>
        /// Seconds of quiet after the last remove or move before the board is redrawn.
        /// </summary>
        const float REFRESH_WAIT_TIME = 3;

        public Action<int> OnAddToWinningRoll, OnDeleteGroup;

        public Action OnRefreshBoard;

        List<RandomBubbleDefinition> definitions;
        /// <summary>
        /// Above zero while a refresh coroutine is counting down, and zero or below when none is
        /// pending.
        /// </summary>
        float refreshCountDown;

        public RandomBubbleEditor(LevelManipulator manipulator, GameObject prefab, RectTransform content)
                : base(manipulator, prefab, content)
        {
            // Builds rows before subscribing. Later, a RandomBubblesChangedEvent rebuilds
            // everything and any level edit recounts the bubbles per group.
            Initialize();

            GlobalState.EventService.AddEventHandler<RandomBubblesChangedEvent>(Initialize);
            GlobalState.EventService.AddEventHandler<LevelModifiedEvent>(UpdateGroupCounts);
        }

        /// <summary>
        /// Removes the global handlers added in the constructor.
        /// </summary>
        public void RemoveEventHandlers()
        {
            GlobalState.EventService.RemoveEventHandler<RandomBubblesChangedEvent>(Initialize);
            GlobalState.EventService.RemoveEventHandler<LevelModifiedEvent>(UpdateGroupCounts);
        }

        /// <summary>
        /// Full rebuild: clears all rows, takes the manipulator's Randoms, creates one row per
        /// definition, then refreshes exclusions, counts and winner marks. A level with no
        /// definitions gets one empty group, so the panel is never blank.
        /// </summary>
        void Initialize()
        {
            DeleteAll();

            definitions = manipulator.Randoms;
            CreateAll();

            if (definitions.Count < 1)
                Add();

            UpdateExclusions();

            UpdateGroupCounts();

            RefreshWinners();
        }

        public IEnumerable<RandomBubbleDefinition> Definitions
        {
            get
            {
                return definitions;
            }
        }

        /// <summary>
        /// Total pixel height of the rows, e.g. 4 groups with RowHeight 30 give 120.
        /// </summary>
        public float Height
        {
            get
            {
                return Count * RowHeight;
            }
        }

        /// <summary>
        /// The definition must be appended before CreateGroup, because InitializeGroup reads
        /// definitions at the new row's index.
        /// </summary>
        public void Add()
        {
            definitions.Add(new RandomBubbleDefinition());
            CreateGroup();

            RefreshWinners();
            Invalidate();
        }

        /// <summary>
        /// Only creates rows for definitions that have none yet, e.g. 2 rows and 5 definitions
        /// create rows 3 to 5.
        /// </summary>
        public void CreateAll()
        {
            while (groups.Count < definitions.Count)
            {
                CreateGroup();
            }
            Invalidate();
        }

        /// <summary>
        /// The button handlers capture the row, not its index, and look the index up with IndexOf
        /// on each click. This keeps them correct after moves and removals.
        /// </summary>
        protected override void InitializeGroup(RandomBubbleGroup group)
        {
            int index = groups.Count - 1;
            group.Initialize(manipulator.BubbleFactory, definitions[index]);
            group.DeleteButton.onClick.AddListener(() => RemoveGroup(group));

            group.MoveUpButton.onClick.AddListener(() => MoveGroup(group, -1));

            group.MoveDownButton.onClick.AddListener(() => MoveGroup(group, 1));

            group.OnActivate += OnGroupActivate;

            group.OnRollTypeChanged += UpdateExclusions;

            group.OnRollTypeChanged += RandomPreviewRefreshEvent.Dispatch;

            // Forwards the row's current position; it fails if nothing is subscribed to
            // OnAddToWinningRoll.
            group.OnAddToWinningRoll += (targetGroup) => OnAddToWinningRoll(groups.IndexOf(targetGroup));

            // Labels are 1-based, e.g. index 0 becomes "R1". After a move or removal they are only
            // renumbered when RefreshBoard runs.
            group.Label = string.Format("R{0}", index + 1);
            group.Count = 0;

            UpdateExclusions();
        }

        /// <summary>
        /// The removal is wrapped so it can run now or after the LevelEditor's confirmation, which
        /// is asked only when bubbles of this group are on the board.
        /// </summary>
        void RemoveGroup(RandomBubbleGroup group)
        {
            Action removeGroup = () =>
            {
                int index = groups.IndexOf(group);
                if (OnDeleteGroup != null)
                {
                    // Listeners get the index before anything is renumbered.
                    OnDeleteGroup(index);
                }

                // remove all of that type on the board
                RemoveRandomFromBoard(index);

                // shift all groups that say they have exclusinos > removedIndex
                ShiftRandomGroups(index);

                DeleteGroup(index);
                definitions.RemoveAt(index);

                UpdateGroupCounts();

                Invalidate();

                // check if we're not using a modifier that no longer exists
                BubbleModifierInfo currentModifier = manipulator.Modifier;
                // The Random modifier's Data holds a group index as text. Selecting the removed
                // group clears the modifier; a higher index is lowered by one.
                if (currentModifier != null && currentModifier.Type == BubbleModifierType.Random)
                {
                    int dataIndex = int.Parse(currentModifier.Data);
                    if (dataIndex == index)
                    {
                        manipulator.SetModifier(null);
                    }
                    else if (dataIndex > index)
                    {
                        manipulator.SetModifier(new BubbleModifierData() { Type = BubbleModifierType.Random, Data = (dataIndex - 1).ToString() });
                    }
                }

                StartRefreshTimer();
            };

            if (group.Count > 0)
            { 
                UnityEngine.GameObject.Find("LevelEditor").GetComponent<LevelEditor>().ConfirmAction(removeGroup);
            }
            else
            {
                removeGroup();
            }

            // Dispatched at once, even while the confirmation is still open.
            RandomPreviewRefreshEvent.Dispatch();
        }

        /// <summary>
        /// Swaps a group with its neighbour, where direction is -1 for up and +1 for down. A move
        /// past either end does nothing.
        /// </summary>
        void MoveGroup(RandomBubbleGroup group, int direction)
        {
            int oldIndex = groups.IndexOf(group);
            int newIndex = oldIndex + direction;

            if (newIndex > -1 && newIndex < groups.Count)
            {
                RandomBubbleDefinition groupDef = definitions[oldIndex];

                groups[oldIndex] = groups[newIndex];
                definitions[oldIndex] = definitions[newIndex];

                groups[newIndex] = group;
                definitions[newIndex] = groupDef;

                // update exclusion indexes
                int targetIndex = -1;
                bool updated = false;
                // Swaps references to the two moved indexes and leaves the rest alone. Moving
                // index 1 down (old 1, new 2) turns exclusions [1,2,0] into [2,1,0].
                Func<bool> updateTargetIndex = () =>
                {
                    updated = false;
                    if (targetIndex == oldIndex)
                    {
                        targetIndex = newIndex;
                        updated = true;
                    }
                    else if (targetIndex == newIndex)
                    {
                        targetIndex = oldIndex;
                        updated = true;
                    }

                    return updated;
                };

                foreach (RandomBubbleDefinition def in definitions)
                {
                    List<int> exclusions = def.exclusions;
                    for (int i = 0; i < exclusions.Count; i++)
                    {
                        targetIndex = exclusions[i];
                        if (updateTargetIndex())
                        {
                            exclusions[i] = targetIndex;
                        }
                    }
                }


                // update model indexes
                foreach (BubbleData.ModifierData modifier in this.GetAllRandomBubbles().Select(bubble => bubble.modifiers.First(IsRandomModifier)))
                {
                    targetIndex = int.Parse(modifier.data);
                    if (updateTargetIndex())
                    {
                        modifier.data = targetIndex.ToString();
                    }
                }

                // Winning roll
                List<PuzzleData.RollPair> winningRoll = manipulator.Rolls[0];
                for (int i = 0; i < winningRoll.Count; i++)
                {
                    PuzzleData.RollPair roll = winningRoll[i];
                    targetIndex = roll.index;
                    if (updateTargetIndex())
                    {
                        roll.index = targetIndex;
                        // The updated pair is assigned back into the list so the stored entry
                        // changes.
                        winningRoll[i] = roll;
                    }
                }

                // move UI
                Transform groupTransform = group.transform;
                // Shifts the row one sibling place, which assumes the sibling order under content
                // matches the groups order.
                groupTransform.SetSiblingIndex(groupTransform.GetSiblingIndex() + direction);
                this.Invalidate();

                this.StartRefreshTimer();
            }
        }

        /// <summary>
        /// Debounce. Each call resets the countdown to 3 seconds, but a coroutine is started only
        /// when none is running. Calls at 0s and 2s therefore give one refresh near 5s.
        /// </summary>
        void StartRefreshTimer()
        {
            bool runCoroutine = refreshCountDown <= 0;
            refreshCountDown = REFRESH_WAIT_TIME;
            if (runCoroutine)
            {
                GlobalState.Instance.StartCoroutine(WaitForRefreshTimer());
            }
        }

        /// <summary>
        /// Counts down one frame at a time with Time.deltaTime. Restarts from StartRefreshTimer
        /// lengthen the wait instead of adding coroutines.
        /// </summary>
        IEnumerator WaitForRefreshTimer()
        {
            while (refreshCountDown > 0)
            {
                yield return null;
                refreshCountDown -= Time.deltaTime;
            }

            RefreshBoard();
        }

        /// <summary>
        /// Removing index 1 deletes bubbles with data "1", turns "2" into "1" and leaves "0" alone.
        /// GetAllRandomBubbles returns an array copy, so deleting while looping does not disturb
        /// the loop.
        /// </summary>
        void RemoveRandomFromBoard(int removedIndex)
        {
            DeleteBubbleAction deleteAction = new DeleteBubbleAction();
            foreach (BubbleData model in GetAllRandomBubbles())
            {
                BubbleData.ModifierData modifier = model.modifiers.First(IsRandomModifier);
                int data = int.Parse(modifier.data);
                if (data == removedIndex)
                {
                    deleteAction.Perform(this.manipulator, new GridPosition(model.X, model.Y));
                }
                else if (data > removedIndex)
                {
                    modifier.data = (data - 1).ToString();
                }
            }
        }

        /// <summary>
        /// Drops the removed index from each exclusion list, then lowers the higher ones. Removing
        /// 2 from [0,2,3] gives [0,2]. Each list is replaced with a new one, not edited in place.
        /// </summary>
        void ShiftRandomGroups(int removedIndex)
        {
            foreach (RandomBubbleDefinition def in definitions)
            {
                List<int> exclusions =
                        def.exclusions.Where(i => i != removedIndex).ToList();
                for (int i = 0; i < exclusions.Count; i++)
                {
                    if (exclusions[i] >= removedIndex)
                    {
                        exclusions[i] = exclusions[i] - 1;
                    }
                }
                def.exclusions = exclusions;
            }
        }

        /// <summary>
        /// Counts random bubbles per modifier data string, then gives group i the count stored
        /// under i.ToString(), or 0 when none.
        /// </summary>
        void UpdateGroupCounts()
        {
            Dictionary<String, int> counts = new Dictionary<string, int>();
            foreach (string data in this.GetAllRandomBubbles().Select(bubble => bubble.modifiers.First(IsRandomModifier).data))
            {
                counts[data] = (counts.ContainsKey(data) ? counts[data] : 0) + 1;
            }

            for (int i = 0, len = groups.Count; i < len; i++)
            {
                groups[i].Count = counts.ContainsKey(i.ToString()) ? counts[i.ToString()] : 0;
            }
        }

        /// <summary>
        /// Returns the bubble models that have at least one Random modifier, as a fresh array.
        /// </summary>
        BubbleData[] GetAllRandomBubbles()
        {
            return manipulator.Models
                .Where(p => p.Value.modifiers != null && p.Value.modifiers.Any(IsRandomModifier))
                .Select(p => p.Value).ToArray();
        }

        /// <summary>
        /// Groups rolled Once may be excluded by others. Each row is offered all such indexes
        /// except its own, together with its current exclusions.
        /// </summary>
        void UpdateExclusions()
        {
            List<int> definedExclusions =
                definitions
                    .Where(d => d.rollType == ChainedRandomizer<BubbleType>.SelectionMethod.Once)
                    .Select(d => definitions.IndexOf(d))
                    .ToList();

            for (int i = 0, len = groups.Count; i < len; i++)
            {
                groups[i].RefreshExclusion(definitions[i].exclusions, definedExclusions.Where(o => o != i).ToList());
            }
        }

        bool IsRandomModifier(BubbleData.ModifierData modifier)
        {
            return modifier.type == BubbleModifierType.Random;
        }

        /// <summary>
        /// Sets the placement tool to put a Blue bubble carrying this group's Random modifier.
        /// </summary>
        void OnGroupActivate(RandomBubbleGroup group)
        {
            int index = groups.IndexOf(group);

            // show example of bubble with this modifier
            manipulator.SetBubbleType(BubbleType.Blue);
            manipulator.SetActionType(ManipulatorActionType.PlaceBubbleAndModifier);
            manipulator.SetModifier(new BubbleModifierData() { Type = BubbleModifierType.Random, Data = index.ToString() });
        }

        /// <summary>
        /// Runs after the debounce. It reapplies the Random modifier's editor look to each random
        /// bubble's view and renumbers labels by position. It then refreshes winners and exclusions
        /// and notifies listeners, which include the roll editor's rebuild.
        /// </summary>
        void RefreshBoard()
        {
            Modifiers.RandomBubbleModifier modifier = new Modifiers.RandomBubbleModifier();

            foreach (BubbleData model in GetAllRandomBubbles())
            {
                modifier.ApplyEditorModifications(model, manipulator.Views[model.Key]);
            }

            for (int i = 0, len = groups.Count; i < len; i++)
            {
                groups[i].Label = string.Format("R{0}", i + 1);
            }

            RefreshWinners();

            UpdateExclusions();

            if (OnRefreshBoard != null)
            {
                OnRefreshBoard();
            }
        }

        /// <summary>
        /// Winner marks only apply when the level has more than one puzzle; otherwise the existing
        /// marks are left as they are.
        /// </summary>
        void RefreshWinners()
        {
            if (manipulator.NumberOfPuzzles > 1)
            {
                int numGroups = groups.Count;
                List<PuzzleData.RollPair> winningRoll = manipulator.Rolls[0];
                for (int groupIndex = 0; groupIndex < numGroups; groupIndex++)
                {
                    // ActiveLevel when any pair in the winning roll points at this group, and None
                    // otherwise, which resets marks from earlier runs.
                    groups[groupIndex].IsWinner =
                        winningRoll.Any(r => r.index == groupIndex) ?
                        RandomBubbleGroup.IsWinnerType.ActiveLevel :
                        RandomBubbleGroup.IsWinnerType.None;
                }

                foreach (int groupIndex in manipulator.GetOtherWinningRandomIndexes())
                {
                    if (groupIndex < numGroups)
                    {
                        // Adds the ElseWhere flag on top of any ActiveLevel mark. Indexes past the
                        // last group are skipped.
                        groups[groupIndex].IsWinner |=
                            RandomBubbleGroup.IsWinnerType.ElseWhere;
                    }
                }
            }
        }
    }

    public class RandomBubblePanel : MonoBehaviour
    {
        /// <summary>
        /// Serializable shape holding the definitions, the winning roll and a win rate together.
        /// </summary>
        [Serializable]
        sealed class RandomsFileWrapper
        {
            public RandomBubbleDefinition[] randoms;
            public List<PuzzleData.RollPair> winningRoll;
            public int winRate;
        }

        [SerializeField]
        LevelManipulator manipulator;

        [SerializeField]
        GameObject groupPrefab, rollPrefab;

        [SerializeField]
        RectTransform randomsContent, rollsContent, container;

        [SerializeField]
        InputField seedField;

        [SerializeField]
        float rowHeight;
        
        RandomBubbleEditor randomEditor;
        WinningRollEditor rollEditor;

        /// <summary>
        /// The roll editor is built first because the random editor's events are wired to its
        /// methods. Invalidate disables the roll editor's group updates until the debounced refresh
        /// rebuilds it.
        /// </summary>
        public void Start()
        {
            rollEditor = new WinningRollEditor(manipulator, rollPrefab, rollsContent);
            rollEditor.RowHeight = rowHeight;

            randomEditor = new RandomBubbleEditor(manipulator, groupPrefab, randomsContent);
            randomEditor.RowHeight = rowHeight;

            randomEditor.OnAddToWinningRoll += rollEditor.Add;
            randomEditor.OnDeleteGroup += rollEditor.Remove;
            randomEditor.OnRefreshBoard += rollEditor.RebuildGroups;
            randomEditor.OnInvalidate += rollEditor.DisableGroupUpdates;

            // Shows the previewer's current seed.
            seedField.text = Util.SingletonBehaviour<RandomPreviewer>.Instance.RandomSeed.ToString();

            GlobalState.EventService.AddEventHandler<RandomPreviewRefreshEvent>(this.RefreshPreview);
        }

        public void AddGroup()
        {
            randomEditor.Add();
        }

        public void SaveToFile()
        {
        }

        public void LoadFromFile()
        {
        }

        public void Preview()
        {
            Util.SingletonBehaviour<RandomPreviewer>.Instance.RollRandoms(manipulator);
        }

        public void ResetPreview()
        {
            SingletonBehaviour<RandomPreviewer>.Instance.UnRollRandoms(manipulator);
        }

        /// <summary>
        /// int.Parse throws on text that is not a whole number. The preview is redrawn only if it
        /// is showing.
        /// </summary>
        public void OnSeedFieldEndEdit(string value)
        {
            RandomPreviewer previewer = SingletonBehaviour<RandomPreviewer>.Instance;
            previewer.RandomSeed = int.Parse(value);
            this.RefreshPreview();
        }

        /// <summary>
        /// Draws a seed, shows it in the field and redraws the preview if it is showing.
        /// </summary>
        public void RollNewSeed()
        {
            RandomPreviewer previewer = SingletonBehaviour<RandomPreviewer>.Instance;
            previewer.RollNewSeed();
            seedField.text = previewer.RandomSeed.ToString();
            this.RefreshPreview();
        }

        /// <summary>
        /// Rerolls with the current seed only while a preview is shown, so edits never start a
        /// preview by themselves.
        /// </summary>
        public void RefreshPreview()
        {
            RandomPreviewer previewer = SingletonBehaviour<RandomPreviewer>.Instance;
            if (previewer.IsPreviewing)
            {
                previewer.RollRandoms(manipulator);
            }
        }

        /// <summary>
        /// Unsubscribes the handlers added in Start.
        /// </summary>
        void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<RandomPreviewRefreshEvent>(this.RefreshPreview);
            if (randomEditor != null)
            {
                randomEditor.RemoveEventHandlers();
                GlobalState.EventService.RemoveEventHandler<RandomBubblesChangedEvent>(rollEditor.RebuildGroups);
            }
        }
    }
}
