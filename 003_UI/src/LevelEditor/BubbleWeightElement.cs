/*
 * Edits one entry of an int array shared by reference with its owner. Parsed input is written
 * straight into values[index], and OnChange is raised after each edit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor
{
	public class BubbleWeightElement : MonoBehaviour 
	{
		[SerializeField]
		private Text text;
		[SerializeField]
		private Color disabledColor;

		private InputField inputField;
		private Color textColor;
		private int[] values;
		private int index;

		public event Action OnChange;

		public void Start()
		{
			this.inputField = this.GetComponent<InputField>();
			this.inputField.onEndEdit.AddListener(this.OnEndEdit);
			this.UpdateText();
		}

		public void Initialize(int[] values, int index, Color color)
		{
			this.values = values;
			this.index = index;
			this.textColor = color;
			this.UpdateText();
		}

		private void OnEndEdit(string text)
		{
			try
			{
				// Text that is not a number, or that exceeds the int range, is stored as 0.
				this.values[this.index] = int.Parse(text);
			}
			catch(FormatException)
			{
				this.values[this.index] = 0;
			}
			catch(OverflowException)
			{
				this.values[this.index] = 0;
			}

			this.UpdateText();

			if (this.OnChange != null)
			{
				this.OnChange();
			}
		}

		private void UpdateText()
		{
			if (this.inputField != null)
			{
				int value = this.values[this.index];
				// Zero and negative values show as a dash in disabledColor. Until Start has found
				// the InputField nothing is drawn, and Start then redraws.
				this.inputField.text = value > 0 ? value.ToString() : "-";
				this.text.color = value > 0 ? this.textColor : this.disabledColor;
			}
		}
	}
}
