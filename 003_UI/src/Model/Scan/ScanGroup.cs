/*
 * Holds one step of a power-up scan: the bubble locations it covers, the delay before the next
 * group, and how bubbles hit by this group should be typed. Positions are copied out of the
 * location list into a plain array on first use and cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Model;
using PowerUps;


namespace Model.Scan
{
	[System.Serializable]
	public class ScanGroup
	{
		public int GroupIndex {
			get
			{
				return groupIndex;
			}
		}

		public Vector2[] ScanLocations
		{
			get
			{
				// The cache is rebuilt only while it is null or empty, so once filled it is kept
				// even if BubbleLocations is later replaced. An empty location list gives an empty
				// array and is recomputed on each access.
				if (this.scanLocations == null || this.scanLocations.Length == 0)
				{
					this.scanLocations = GetScanLocations();
				}
				return this.scanLocations;
			}
		}

		public float Delay
		{
			get
			{
				return this.delayAfterThis;
			}
		}

		public bool TryForceBubbleType
		{
			get
			{
				return this.tryForceBubbleType;
			}
		}

		public PowerUpType ForcedBubbleDeathType
		{
			get
			{
				return this.forcedBubbleType;
			}
		}

		public SequentialBubbleType DefaultBubbleType
		{
			get
			{
				return this.seqBubbleType;
			}
		}

		public List<ScanBubbleLocation> BubbleLocations
		{
			get
			{
				return this.bubbleLocations;
			}
			set
			{
				this.bubbleLocations = value;
			}
		}

		[SerializeField]
		[ReadOnly]
		int groupIndex;

		[SerializeField]
		bool tryForceBubbleType;

		[SerializeField]
		PowerUpType forcedBubbleType;

		[SerializeField]
		float delayAfterThis = 0.15f;

		[SerializeField]
		SequentialBubbleType seqBubbleType = SequentialBubbleType.Default;

		[SerializeField]
		[ReadOnly]
		List<ScanBubbleLocation> bubbleLocations = new List<ScanBubbleLocation>();

		private Vector2[] scanLocations;

		public enum SequentialBubbleType
		{
			First,
			Second,
			Third,
			Fourth,
			Random,
			Default
		}

		public ScanGroup(int groupIndex)
		{
			this.groupIndex = groupIndex;
		}

		/// <summary>
		/// Copies positions in list order, so index i of the result matches bubbleLocations[i].
		/// </summary>
		Vector2[] GetScanLocations()
		{
			int length = this.bubbleLocations.Count;
			var scanLocations = new Vector2[length];
			for (int i = 0; i < length; ++i)
			{
				scanLocations[i] = this.bubbleLocations[i].Location;
			}

			return scanLocations;
		}
	}
}
