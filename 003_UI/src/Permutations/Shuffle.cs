/*
 * Shuffles a list in place with Fisher–Yates. Working down from the end, each slot swaps with a
 * random slot at or before it, so every order is equally likely.
 */
using System;
using System.Collections.Generic;

namespace Permutations
{
    public static class Shuffle
    {
        private static Random rng = new Random();

        public static void FisherYates<T>(List<T> items)
        {
            var n = items.Count - 1;
            while (n > 0)
            {
                // Next(n+1) can return n itself, so an item may stay in place. Lists with 0 or 1
                // items never enter the loop.
                var k = rng.Next(n + 1);
                var swap = items[n];
                items[n] = items[k];
                items[k] = swap;
                n--;
            }
        }
    }
}
