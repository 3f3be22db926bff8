/*
 * Makes one button for each value of BubbleDirection, in the enum's declared order, and keeps the
 * chosen direction. A click stores it and raises OnItemSelected for the picker, which reads it
 * through GetCurrentValue.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor
{
    /// <summary>
    /// The list of bubble directions of a BubbleDirectionPicker: one button per direction.
    /// </summary>
    public sealed class BubbleDirectionDropDown : MonoBehaviour
    {
        [SerializeField]
        private Button itemPrefab;

        /// <summary>
        /// Holds the enum's default until it is set or a button is clicked.
        /// </summary>
        private BubbleDirection currentValue;

        public event Action OnItemSelected;

        public void Initialize()
        {
            // Enum.GetValues lists every declared direction, so a new enum member gets a button
            // without other changes.
            foreach (BubbleDirection direction in Enum.GetValues(typeof(BubbleDirection)))
            {
                Button item = Instantiate(this.itemPrefab, this.transform, false);
                item.GetComponentInChildren<Text>(true).text = direction.ToString();
                // The loop variable is fresh in each iteration, so every listener captures its own
                // direction.
                item.onClick.AddListener(() => this.Select(direction));
            }
        }

        public void SetCurrentValue(BubbleDirection value)
        {
            // Sets the value quietly; only Select raises OnItemSelected.
            this.currentValue = value;
        }

        public BubbleDirection GetCurrentValue()
        {
            return this.currentValue;
        }

        private void Select(BubbleDirection value)
        {
            this.currentValue = value;
            // No subscribers means the click only updates the stored value.
            if (this.OnItemSelected != null)
            {
                this.OnItemSelected();
            }
        }
    }
}
