using System;
using System.Collections.Generic;
using System.Linq;

namespace Model
{
	/// <summary>
	/// This class provides the runtime representation of a puzzle.
	/// </summary>
	public sealed class PuzzleConfiguration
	{
		public Dictionary<BubbleType, int> Counts
		{
			get;
			private set;
		}

		public Dictionary<BubbleColor, int> ColorCounts
		{
			get;
			private set;
		}

		public ChainedRandomizer<BubbleType>[] Randoms
		{
			get;
			private set;
		}

		public IList<ColorCycleDefinition> Cycles
		{
			get;
			private set;
		}

		public IList<ColorCycleDefinition> Dice
		{
			get;
			private set;
		}

		/// <summary>
		/// All randomizers share rng. Passing false for dispatchIfWinningRoll skips the roll check,
		/// so GetValue is never called here and no LevelRollTypeEvent is sent.
		/// </summary>
		public PuzzleConfiguration(PuzzleData data, System.Random rng, bool dispatchIfWinningRoll = true)
		{
			randomNumberGenerator = rng;

			Counts = new Dictionary<BubbleType, int>();
			ColorCounts = new Dictionary<BubbleColor, int>();
			// The puzzle's bubbles of each type; modifiers that change a bubble's type move its count.
			foreach (var group in data.Bubbles.GroupBy(bubble => bubble.Type))
			{
				Counts[group.Key] = group.Count();
			}
			// Randoms must exist before CheckWinningRoll runs, because the check indexes into it.
			Randoms = CreateRandomizers(randomNumberGenerator, data.Randoms);

			Cycles = data.Cycles;
			Dice = data.Dice;

			if (dispatchIfWinningRoll)
			{
				bool winningRoll = CheckWinningRoll(data.Roll, Randoms);

				// The event carries 1 for a winning roll and 0 otherwise.
				GlobalState.EventService.Dispatch(new LevelRollTypeEvent(Convert.ToInt32(winningRoll)));
			}
		}

		// Creates an array of randomizers from random bubble definition list.
		//
		// Construction happens in two passes. First, the randomizers are
		// created with autonomous attributes.
		//
		// Randomizers may reference other randomizers (via dependencies), but
		// dependencies may only be specified with indices.
		//
		// To avoid a chicken and egg problem, all randomizers must be created
		// first. A secondary pass resolves the randomizer dependencies via
		// indices.
		public static ChainedRandomizer<BubbleType>[] CreateRandomizers(
			Random rng, List<RandomBubbleDefinition> randoms)
		{
			int numberOfRandoms = randoms.Count;

			var chainedRandoms =
				new ChainedRandomizer<BubbleType>[numberOfRandoms];

			for (int i = 0; i < numberOfRandoms; i++)
			{
				RandomBubbleDefinition random = randoms[i];

				chainedRandoms[i] = new ChainedRandomizer<BubbleType>(
					rng,
					random.rollType,
					BaseBubbleQueue.LAUNCHER_BUBBLE_TYPES,
					random.weights.Select(w => (float) w));
			}

			for (int i = 0; i < numberOfRandoms; i++)
			{
				// Exclusions are indices into the same list. An index outside 0..Count-1 throws
				// IndexOutOfRangeException.
				foreach (int randomIndex in randoms[i].exclusions)
				{
					chainedRandoms[i].AddExclusion(chainedRandoms[randomIndex]);
				}
			}

			return chainedRandoms;
		}

		public static bool CheckWinningRoll(
			List<PuzzleData.RollPair> roll, ChainedRandomizer<BubbleType>[] randoms)
		{
			// All() is true for an empty roll, so a level with no roll pairs always counts as
			// winning. It stops at the first mismatch, so later randomizers are not queried.
			return roll.All(item => randoms[item.index].GetValue() == item.value);
		}

		/// <summary>
		/// Replaces the generator on every randomizer so they all draw from the new rng again.
		/// </summary>
		public void ReSeed(Random rng)
		{
			randomNumberGenerator = rng;

			foreach (ChainedRandomizer<BubbleType> randomGenerator in Randoms)
			{
				randomGenerator.SetRNG(rng);
			}
		}

		Random randomNumberGenerator;
	}
}
