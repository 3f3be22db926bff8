/*
 * Holds one obstacle's help definition. When its toggle turns on, it passes that definition's
 * animation prefab, title key and description key to the registered callback; turning off does
 * nothing, and HelpPopup registers ShowHelp.
 */
using System;
using Model.Help;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup
{
	public class ObstacleHelpToggle : MonoBehaviour
	{
		[SerializeField] private ObstacleHelpDefinition obstacleHelpDefinition;
		[SerializeField] private Toggle toggleComponent;

		private System.Action<GameObject, string, string> onToggleCallback;

		public Toggle ToggleComponent { get { return toggleComponent; } }

		public System.Action<GameObject, string, string> OnToggleCallback
		{
			set
			{
				onToggleCallback = value;
			}
		}

		public void OnToggle(bool isOn)
		{
			if (isOn && onToggleCallback != null)
			{
				onToggleCallback(
				obstacleHelpDefinition.ObstacleHelpAnimationPrefab, 
				obstacleHelpDefinition.TitleKey, 
				obstacleHelpDefinition.DescriptionKey );
			}
		}

		private void OnDestroy()
		{
			// Dropping the callback on destroy releases the reference to the popup's method.
			onToggleCallback = null;
		}
	}
}
