/*
 * Draws 1-based row labels on both sides of the bubble grid. It waits frame by frame until the
 * level's data has loaded, then finds the highest bubble row across all puzzles. For each row it
 * places a black TextMesh label on each side, offset by the "Bubbles" object's position.
 */
using Model;
using System;
using System.Linq;
using UnityEngine;
using Util;
namespace Modifiers
{
	[LevelModifier(LevelModifierType.DisplayRowNumbers)]
	public sealed class DisplayRowNumbersModifier : LevelModifier
	{
		private readonly Level level;

		private readonly Vector3 bubbleContainer;

		private readonly Type[] types = new Type[1]
		{
			typeof(TextMesh)
		};

		public DisplayRowNumbersModifier()
		{
			// The labels are positioned relative to the grid, so this position is captured once
			// and added to every label.
			bubbleContainer = GameObject.Find("Bubbles").transform.position;
			level = UnityEngine.Object.FindObjectOfType<Level>();
			Initialize();
		}

		public void SetData(string data)
		{
		}

		private void Initialize()
		{
			if (level.Loader.LevelData != null)
			{
				CreateRowNumbers(level.Loader.LevelData);
			}
			else
			{
				// Retries on each following frame until the loader has level data, so no labels
				// appear before then.
				FrameUtil.OnNextFrame(Initialize);
			}
		}

		private void CreateRowNumbers(LevelData data)
		{
			// The fold starts at 0, so a level with no bubbles still gets labels for row 0. For
			// bubbles at Y 0, 3 and 7, rows 0 to 7 are labelled 1 to 8.
			int maxRow = (from p in data.Puzzles.SelectMany((PuzzleData p) => p.Bubbles)
				select p.Y).Aggregate(0, (int acc, int y) => Mathf.Max(acc, y));
			Transform rowNumbers = new GameObject("Row Numbers").transform;
			// Column -1 sits one slot left of the grid, and column numPerRow sits one slot past
			// its last column.
			float leftX = BubbleData.GetWorldPosition(-1, 0).x;
			float rightX = BubbleData.GetWorldPosition(SingletonBehaviour<GlobalState>.Instance.Config.bubbles.numPerRow, 0).x;
			for (int i = 0; i <= maxRow; i++)
			{
				CreateRowNumber(i, leftX, rowNumbers);
				CreateRowNumber(i, rightX, rowNumbers);
			}
		}

		private void CreateRowNumber(int row, float x, Transform parent)
		{
			float y = BubbleData.GetWorldPosition(0, row).y;
			GameObject label = new GameObject(string.Format("Row {0}", row + 1), types);
			label.transform.SetParent(parent, false);
			// Adds the container offset to a grid-relative position; z stays 0.
			label.transform.position = new Vector3(x + bubbleContainer.x, y + bubbleContainer.y);
			TextMesh textMesh = label.GetComponent<TextMesh>();
			textMesh.text = (row + 1).ToString();
			textMesh.fontSize = 32;
			textMesh.characterSize = 0.05f;
			textMesh.alignment = TextAlignment.Center;
			textMesh.anchor = TextAnchor.MiddleCenter;
			textMesh.color = Color.black;
		}
	}
}
