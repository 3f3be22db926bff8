/*
 * Holds a bubble's column and row on a hex grid where odd rows sit half a bubble to the right.
 * From these it derives a packed integer key, a world position (from the global bubble config and
 * the main camera) and the keys of its six neighbours. Excluded connections are stored as
 * neighbour keys, so CloneAt and MoveTo re-map them by direction whenever the cell changes.
 */
using System.Linq;
using Util;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Model
{
	[Serializable]
	public sealed class BubbleData
	{
		[Serializable]
		public sealed class ModifierData
		{
			[SerializeField]
			public BubbleModifierType type;

			[SerializeField]
			public string data;
		}

		[SerializeField]
		private int type;

		[SerializeField]
		private int x;

		[SerializeField]
		private int y;

		[SerializeField]
		public ModifierData[] modifiers;

		[SerializeField]
		public int[] excludedConnections;

		[NonSerialized]
		public Bubble model;

		public BubbleData()
		{
		}
		
		public BubbleData(int x, int y, BubbleType type)
		{
			this.x = x;
			this.y = y;
			this.type = (int)type;
		}

		public int Key
		{
			get { return GetKey(X, Y); }
		}

		public Vector3 WorldPosition
		{
			get { return GetWorldPosition(X, Y); }
		}

		public BubbleType Type
		{
			get { return (BubbleType)type; }
			set { type = (int)value; }
		}

		public int X
		{
			get { return x; }
		}

		public int Y
		{
			get { return y; }
		}

		/// <summary>
		/// The row goes in bit 4 and up and the column in the low four bits, so keys stay distinct
		/// only while x is 0 to 15; for example, x=3, y=2 gives 32|3 = 35.
		/// </summary>
		public static int GetKey(int x, int y)
		{
			return (y << 4) | x;
		}

		public static Vector3 GetWorldPosition(int x, int y)
		{
			var config = SingletonBehaviour<GlobalState>.Instance.Config.bubbles;
			float rowHeight = MathUtil.GetRowHeight();
			float yTop = Level.MainCamera.orthographicSize - 0.5f * rowHeight;
			float shift = (y & 1) * config.size / 2f;
			float xStart = -(config.numPerRow - 1) * config.size / 2f;
			return new Vector3(xStart + x * config.size + shift, yTop - y * rowHeight);
		}

		/// <summary>
		/// Each excluded key is found by its index around the old cell and replaced by the key at
		/// the same index around the new cell; keys that are not neighbours of the old cell are
		/// dropped.
		/// </summary>
		public static int[] TranslateExclusions(int fromX, int fromY, int toX, int toY, int[] currentExclusions)
		{
			var fromNeighbors = GetNeighbors(fromX, fromY);
			var toNeighbors = GetNeighbors(toX, toY);
			var result = new List<int>();
			foreach (int current in currentExclusions)
			{
				int ind = Array.IndexOf(fromNeighbors, current);
				if (ind > -1)
				{
					result.Add(toNeighbors[ind]);
				}
			}
			return result.ToArray();
		}

		public static int[] GetNeighbors(int x, int y)
		{
			var result = new int[6];

			// This is -1 on even rows and +1 on odd rows, so both parities give the same order:
			// upper-right, upper-left, left, right, lower-right, lower-left. TranslateExclusions
			// relies on that order.
			int odd = (y & 1) * 2 - 1;

			result[0] = GetKey(x + (odd != 1 ? 0 : odd), y - 1);
			result[1] = GetKey(x + (odd != 1 ? odd : 0), y - 1);

			result[2] = GetKey(x - 1, y);
			result[3] = GetKey(x + 1, y);

			result[4] = GetKey(x + (odd != 1 ? 0 : odd), y + 1);
			result[5] = GetKey(x + (odd != 1 ? odd : 0), y + 1);

			return result;
		}

		public BubbleData CloneAt(int x, int y)
		{
			var result = new BubbleData(x, y, Type);
			if (modifiers != null)
			{
				// Each modifier is copied element by element, so the clone shares no ModifierData
				// instances.
				result.modifiers = modifiers.Select(m => new ModifierData { type = m.type , data = m.data }).ToArray();
			}
			if (excludedConnections != null)
			{
				result.excludedConnections = TranslateExclusions(this.x, this.y, x, y, excludedConnections);
			}
			return result;
		}

		public void MoveTo(int x, int y)
		{
			// The translation reads the old x and y, so it must run before they are overwritten.
			if (excludedConnections != null)
			{
				excludedConnections = TranslateExclusions(this.x, this.y, x, y, excludedConnections);
			}
			this.x = x;
			this.y = y;
		}

		public bool IsConnectionExcluded(int key)
		{
			return excludedConnections != null && excludedConnections.Contains(key);
		}

		public int[] GetNeighbors()
		{
			return GetNeighbors(x, y);
		}
	}
}
