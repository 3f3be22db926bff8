/*
 * Builds one weight field per Basic bubble that has a SpriteRenderer and binds field i to
 * values[i]. values therefore needs one slot per such bubble.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LevelEditor 
{
	public abstract class BubbleWeightEditor : MonoBehaviour 
	{
		[SerializeField]
		private RectTransform elementContainer;
		[SerializeField]
		private GameObject elementPrefab;

		protected List<BubbleWeightElement> elements = new List<BubbleWeightElement>();

		protected void CreateWeightElements(BubbleFactory factory, int[] values)
		{
			int elementCount = 0;
			var bubbles = factory.Bubbles;

			foreach (var bubble in bubbles.Where(b => b.primaryCategory == EditorPrimaryCategory.Basic))
			{
				if (bubble.Prefab.GetComponentInChildren<SpriteRenderer>() != null)
				{
					// Existing fields are reused on later calls and only missing ones are created,
					// so the refresh handler is attached once per field. Surplus fields from an
					// earlier call are left unchanged.
					if (elements.Count <= elementCount)
					{
						GameObject clone = GameObject.Instantiate(this.elementPrefab, this.elementContainer, false);
						BubbleWeightElement element = clone.GetComponent<BubbleWeightElement>();
						element.OnChange += () => RandomPreviewRefreshEvent.Dispatch();
						elements.Add(element);
					}

					elements[elementCount].Initialize(values, elementCount, bubble.BaseColor);
					elementCount++;
				}
			}
		}
	}
}
