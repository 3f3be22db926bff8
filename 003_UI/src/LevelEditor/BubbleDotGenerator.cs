/*
 * Adds one dot to a panel for each Basic-category bubble whose prefab has a SpriteRenderer, tinted
 * with the bubble's base colour. This is the same filter BubbleWeightEditor uses for its weight
 * fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor 
{

	public class BubbleDotGenerator : MonoBehaviour 
	{
		[SerializeField]
		private LevelManipulator manipulator;
		[SerializeField]
		private RectTransform dotsPanel;
		[SerializeField]
		private GameObject dotPrefab;

		public void Start () 
		{
			this.CreateDots();
		}

		private void CreateDots()
		{
			var bubbles = this.manipulator.BubbleFactory.Bubbles;

			foreach (var bubble in bubbles.Where(b => b.primaryCategory == EditorPrimaryCategory.Basic))
			{
				var renderer = bubble.Prefab.GetComponentInChildren<SpriteRenderer>();

				if (renderer != null)
				{
					GameObject clone = GameObject.Instantiate(this.dotPrefab);
					Image image = clone.GetComponent<Image>();
					image.color = bubble.BaseColor;
					// With worldPositionStays false, the panel's layout places the dot.
					image.transform.SetParent(this.dotsPanel, false);
				}
			}
		}
	}

}
