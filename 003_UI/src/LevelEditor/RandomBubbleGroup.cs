/*
 * Shows and edits one random bubble definition as a row. Initialize binds the definition and
 * builds its weight widgets through the base editor, and must run before ToggleRollType, which
 * writes into that definition. The Count and IsWinner setters push their values straight to the
 * text and the marker. Button handlers raise events so the owning list can react, while the roll
 * type and exclusion toggles write directly into the shared definition and exclusions list, with
 * no separate save step.
 */
using System;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor
{
    /// <summary>
    /// One row of the random groups: the weights of its definition, how it rolls, the groups it is
    /// excluded against, how many bubbles of the board use it and whether it is in a winning roll.
    /// </summary>
    public sealed class RandomBubbleGroup : BubbleWeightEditor
    {
        /// <summary>
        /// Flags, so a group can be a winner both in the active level and elsewhere (value 3); any
        /// non-zero value shows the marker.
        /// </summary>
        [Flags]
        public enum IsWinnerType
        {
            None = 0,
            ActiveLevel = 1,
            ElseWhere = 2
        }

        [SerializeField]
        private Text label;
        [SerializeField]
        private Text countText;
        [SerializeField]
        private Text rollTypeText;
        [SerializeField]
        private Image winnerMark;
        [SerializeField]
        private Transform exclusionContainer;
        [SerializeField]
        private Toggle exclusionPrefab;

        public Button DeleteButton;
        public Button MoveUpButton;
        public Button MoveDownButton;

        private RandomBubbleDefinition definition;
        private int count;
        private IsWinnerType isWinner;

        public event Action<RandomBubbleGroup> OnActivate;
        public event Action OnRollTypeChanged;
        public event Action<RandomBubbleGroup> OnAddToWinningRoll;

        public string Label
        {
            get { return this.label.text; }
            set { this.label.text = value; }
        }

        public int Count
        {
            get { return this.count; }
            set
            {
                this.count = value;
                this.countText.text = value.ToString();
            }
        }

        public IsWinnerType IsWinner
        {
            get { return this.isWinner; }
            set
            {
                this.isWinner = value;
                this.winnerMark.gameObject.SetActive(value != IsWinnerType.None);
            }
        }

        public void Initialize(BubbleFactory factory, RandomBubbleDefinition definition)
        {
            this.definition = definition;
            this.rollTypeText.text = definition.rollType.ToString();
            CreateWeightElements(factory, definition.weights);
        }

        /// <summary>
        /// One toggle per group this one may be excluded against; toggles edit the exclusions list.
        /// </summary>
        public void RefreshExclusion(List<int> exclusions, List<int> available)
        {
            // The old toggles are destroyed before new ones are built, so calling this again
            // replaces the row's toggles rather than adding to them.
            foreach (Transform child in this.exclusionContainer)
            {
                Destroy(child.gameObject);
            }
            foreach (int index in available)
            {
                Toggle toggle = Instantiate(this.exclusionPrefab, this.exclusionContainer, false);
                // Labels are one-based: index 0 shows as R1.
                toggle.GetComponentInChildren<Text>().text = string.Format("R{0}", index + 1);
                // The listener captures this index and the caller's list itself, so a later toggle
                // edits that list in place.
                toggle.isOn = exclusions.Contains(index);
                toggle.onValueChanged.AddListener(on =>
                {
                    // Remove-then-add leaves the index in the list at most once, whatever the
                    // toggle's previous state.
                    exclusions.Remove(index);
                    if (on)
                    {
                        exclusions.Add(index);
                    }
                });
            }
        }

        /// <summary>
        /// Makes this group the placement tool (button).
        /// </summary>
        public void Activate()
        {
            // With no subscriber the button does nothing.
            if (this.OnActivate != null)
            {
                this.OnActivate(this);
            }
        }

        /// <summary>
        /// Switches between rolling every time and rolling once (button).
        /// </summary>
        public void ToggleRollType()
        {
            // Every becomes Once; any other value, Once included, becomes Every.
            this.definition.rollType = this.definition.rollType == ChainedRandomizer<BubbleType>.SelectionMethod.Every
                ? ChainedRandomizer<BubbleType>.SelectionMethod.Once
                : ChainedRandomizer<BubbleType>.SelectionMethod.Every;
            // The label is refreshed before listeners run, so they see the row already showing the
            // new roll type.
            this.rollTypeText.text = this.definition.rollType.ToString();
            if (this.OnRollTypeChanged != null)
            {
                this.OnRollTypeChanged();
            }
        }

        /// <summary>
        /// Only raises the event; the row does not change IsWinner itself, which is left to whoever
        /// handles it.
        /// </summary>
        public void AddToWinningRoll()
        {
            if (this.OnAddToWinningRoll != null)
            {
                this.OnAddToWinningRoll(this);
            }
        }
    }
}
