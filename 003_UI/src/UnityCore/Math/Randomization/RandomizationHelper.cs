/*
 * Random helpers that share one System.Random: integer ranges, unit samples, chance tests and
 * weighted picks.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace UnityCore.Math.Randomization
{
    public static class RandomizationHelper
    {
        private static readonly Random rng = new Random();

        public static int Range(int minimumInclusive, int maximumExclusive)
        {
            return rng.Next(minimumInclusive, maximumExclusive);
        }

        public static float Sample()
        {
            return (float) rng.NextDouble();
        }

        public static bool Test(float chanceOfSuccess)
        {
            // Sample falls in [0,1), so a chance of 0 always fails and a chance of 1 always
            // succeeds.
            return Sample() < chanceOfSuccess;
        }

        public static T Select<T>(IEnumerable<T> items) where T : IWeighted
        {
            // items is enumerated twice, so it must yield the same items and weights both times.
            int totalWeight = items.Sum(item => item.Weight);
            // Picks a point in [0,totalWeight), then walks the items, subtracting weights until
            // the point falls inside one. For example, with weights 2,3,5 and result 4: 4 is at
            // least 2, which leaves 2, and 2 is less than 3, so the second item is picked.
            int result = rng.Next(totalWeight);
            foreach (var item in items)
            {
                if (result < item.Weight)
                {
                    return item;
                }
                else
                {
                    result -= item.Weight;
                }
            }
            // Shouldn't ever actually make it here
            return default(T);
        }
    }
}
