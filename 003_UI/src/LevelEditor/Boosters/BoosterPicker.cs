/*
 * Shows one booster choice as an icon plus a name and lets the user change it through a modal
 * drop-down. Opening the modal copies the current value into the drop-down. Closing it reads the
 * choice back through CurrentValue, which raises OnValueChanged only when the value actually
 * differs.
 */
using Model.Boosters;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor.Boosters
{
	public sealed class BoosterPicker : ModalDisplay
	{
		[SerializeField]
		private BoosterDropDown dropDown;
		[SerializeField]
		private Text label;
		[SerializeField]
		private Image image;

		private BoosterFactory boosterFactory;
		private BoosterType currentValue;

		public event Action OnValueChanged;

		public BoosterType CurrentValue
		{
			get
			{
				return this.currentValue;
			}

			// Needs Initialize to have set the factory first. A type without a definition shows no
			// icon.
			set
			{
				if (value != this.currentValue)
				{
					this.currentValue = value;
					BoosterDefinition definition = this.boosterFactory.GetDefinition(this.currentValue);
					this.image.sprite = definition != null ? definition.Icon : null;
					this.label.text = this.currentValue.ToString();

					if (this.OnValueChanged != null)
					{
						this.OnValueChanged();
					}
				}
			}
		}

		protected override Transform ModalRoot
		{
			get
			{
				return this.dropDown.transform;
			}
		}

		public void Initialize(BoosterFactory boosterFactory, List<BoosterType> allowedTypes)
		{
			this.boosterFactory = boosterFactory;
			this.dropDown.Initialize(allowedTypes);
		}

		protected override void OnActivateModalDisplay()
		{
			this.dropDown.SetCurrentValue(this.currentValue);
			// Picking an item calls Toggle. The handler is removed again on deactivation, so it is
			// not added twice.
			this.dropDown.OnItemSelected += this.Toggle;
		}

		protected override void OnDeactivateModalDisplay()
		{
			this.dropDown.OnItemSelected -= this.Toggle;
			this.CurrentValue = this.dropDown.GetCurrentValue();
		}
	}
}
