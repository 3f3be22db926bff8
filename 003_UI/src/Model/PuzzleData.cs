using System;
using System.Collections.Generic;
using Caldevan.Model;

namespace Model
{
	/// <summary>
	/// This class provides the static attributes of a puzzle.
	/// </summary>
	[Serializable]
	public class PuzzleData
	{
		// Get the queue.
		public virtual BubbleQueueDefinition Queue
		{
			get
			{
				return queue;
			}
		}

		// Get randoms.
		public virtual List<RandomBubbleDefinition> Randoms
		{
			get
			{
				return randoms;
			}
		}

		// Get bubbles.
		public virtual IEnumerable<BubbleData> Bubbles
		{
			get
			{
				return bubbles;
			}
		}

		// Get cycles.
		public virtual List<ColorCycleDefinition> Cycles
		{
			get
			{
				return cycles;
			}
		}

		// Get dice.
		public virtual List<ColorCycleDefinition> Dice
		{
			get
			{
				return dice;
			}
		}

		// Get the winning roll for this level.
		public virtual List<RollPair> Roll
		{
			get
			{
				return roll;
			}
		}

		// Get the win rate for this level.
		public virtual int WinRate
		{
			get
			{
				return winRate;
			}
		}

		/// <summary>
		/// index selects an entry in Randoms. value is the bubble type that randomizer must return
		/// for the roll to win.
		/// </summary>
		[Serializable]
		public struct RollPair
		{
			// The index of the roll.
			public int index;

			// The value of the roll.
			public BubbleType value;
		}

		[UnityEngine.SerializeField]
		protected List<RollPair> roll;

		[UnityEngine.SerializeField]
		protected int winRate;

		[UnityEngine.SerializeField]
		protected List<BubbleData> bubbles = new List<BubbleData>();

		[UnityEngine.SerializeField]
		protected BubbleQueueDefinition queue = new BubbleQueueDefinition();

		/// <summary>
		/// Position in this list is the index used by exclusions and RollPair.index. Reordering
		/// entries changes what those indices refer to.
		/// </summary>
		[UnityEngine.SerializeField]
		protected List<RandomBubbleDefinition> randoms = new List<RandomBubbleDefinition>();

		[UnityEngine.SerializeField]
		protected List<ColorCycleDefinition> cycles = new List<ColorCycleDefinition>();

		[UnityEngine.SerializeField]
		protected List<ColorCycleDefinition> dice = new List<ColorCycleDefinition>();
	}
}
