using System;
using System.Collections.Generic;
using System.Linq;

namespace Model
{
	/// <summary>
	/// This class provides the static model description of a random bubble
	/// definition. The bubble definition describes available bubbles in the
	/// queue for a given puzzle and the strategy to use when selecting a
	/// bubble.
	/// </summary>
	[Serializable]
	public sealed class RandomBubbleDefinition
	{
		public ChainedRandomizer<BubbleType>.SelectionMethod rollType;
		/// <summary>
		/// Indices into the puzzle's randoms list, naming the randomizers this one is excluded
		/// against.
		/// </summary>
		public List<int> exclusions = new List<int>();
		/// <summary>
		/// Converted to float and paired with BaseBubbleQueue.LAUNCHER_BUBBLE_TYPES when the
		/// randomizer is built.
		/// </summary>
		public int[] weights = new int[6];

		/// <summary>
		/// Creates a new RandomBubbles that is equivalent to this object.
		/// </summary>
		public RandomBubbleDefinition Clone()
		{
			// The list and array are copied, so editing the clone leaves this object unchanged.
			var clone = new RandomBubbleDefinition();

			clone.exclusions = this.exclusions.ToList();
			clone.weights = this.weights.ToArray();
			clone.rollType = this.rollType;

			return clone;
		}

		public bool Compare(RandomBubbleDefinition other)
		{
			// Order-sensitive: the same exclusions in a different order compare unequal. A null
			// other returns false.
			return other != null
				&& this.rollType == other.rollType
				&& this.weights.SequenceEqual(other.weights)
				&& this.exclusions.SequenceEqual(other.exclusions);
		}
	}
}
