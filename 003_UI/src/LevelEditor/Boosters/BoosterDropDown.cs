/*
 * Builds the picker's list from the booster types it is given and keeps the chosen one. A click on
 * a button stores its type and raises OnItemSelected, and the owner reads the choice through
 * GetCurrentValue.
 */
using System;
using System.Collections.Generic;
using Model.Boosters;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor.Boosters
{
    /// <summary>
    /// The list of a BoosterPicker: one button per booster type allowed in its slot.
    /// </summary>
    public sealed class BoosterDropDown : MonoBehaviour
    {
        [SerializeField]
        private Button itemPrefab;

        /// <summary>
        /// Holds the enum's default value until SetCurrentValue or a click sets it.
        /// </summary>
        private BoosterType currentValue;

        public event Action OnItemSelected;

        public void Initialize(List<BoosterType> allowedTypes)
        {
            foreach (BoosterType type in allowedTypes)
            {
                Button item = Instantiate(this.itemPrefab, this.transform, false);
                item.GetComponentInChildren<Text>(true).text = type.ToString();
                // Each foreach iteration has its own variable, so every button's listener selects
                // its own type.
                item.onClick.AddListener(() => this.Select(type));
            }
        }

        /// <summary>
        /// Sets the value without raising OnItemSelected, unlike a click.
        /// </summary>
        public void SetCurrentValue(BoosterType value)
        {
            this.currentValue = value;
        }

        public BoosterType GetCurrentValue()
        {
            return this.currentValue;
        }

        private void Select(BoosterType value)
        {
            this.currentValue = value;
            // The event carries no argument; listeners read the new value with GetCurrentValue.
            if (this.OnItemSelected != null)
            {
                this.OnItemSelected();
            }
        }
    }
}
