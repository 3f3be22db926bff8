/*
 * Chooses one of its values at random in proportion to its weights, skipping values whose weight
 * is not positive and values that a linked exclusion has already rolled. In Every mode GetValue
 * rolls on each call. In Once mode it rolls until a value is chosen, then returns that value until
 * SetRNG resets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Picks a value by weight. A randomizer excluded against others never gives a value that one of
/// them gives; one that rolls Once keeps its first value.
/// </summary>
public class ChainedRandomizer<T>
{
    public enum SelectionMethod
    {
        Every,
        Once
    }

    private readonly SelectionMethod method;
    private readonly List<T> values;
    private readonly List<float> weights;
    private readonly List<ChainedRandomizer<T>> exclusions = new List<ChainedRandomizer<T>>();
    private Random rng;
    private bool rolled;
    private T value;

    public ChainedRandomizer(Random rng, SelectionMethod method, IEnumerable<T> values, IEnumerable<float> weights)
    {
        this.rng = rng;
        this.method = method;
        this.values = values.ToList();
        this.weights = weights.ToList();
    }

    /// <summary>
    /// True when every value with a weight is taken by an exclusion.
    /// </summary>
    public bool Blocked
    {
        get { return !this.Candidates().Any(); }
    }

    /// <summary>
    /// Exclusions work one way: this randomizer avoids the other's value, but the other ignores
    /// this one unless it is added back too.
    /// </summary>
    public void AddExclusion(ChainedRandomizer<T> other)
    {
        if (other != this && !this.exclusions.Contains(other))
        {
            this.exclusions.Add(other);
        }
    }

    public void SetRNG(Random rng)
    {
        this.rng = rng;
        // Clearing rolled lets a Once randomizer roll again with the new generator.
        this.rolled = false;
    }

    public T GetValue()
    {
        if (this.method == SelectionMethod.Once && this.rolled)
        {
            return this.value;
        }
        List<int> candidates = this.Candidates().ToList();
        if (candidates.Count == 0)
        {
            // Nothing is stored here, so a Once randomizer stays unrolled and tries again on the
            // next call.
            return default(T);
        }
        // With weights 1 and 3 the total is 4. A roll of 2.5 drops to 1.5 after the first value
        // and to -1.5 at the second, which is chosen. Only rolls below 1 give the first value, one
        // time in four.
        double roll = this.rng.NextDouble() * candidates.Sum(i => this.weights[i]);
        int chosen = candidates[candidates.Count - 1];
        foreach (int index in candidates)
        {
            roll -= this.weights[index];
            if (roll < 0)
            {
                chosen = index;
                break;
            }
        }
        this.value = this.values[chosen];
        this.rolled = true;
        return this.value;
    }

    private IEnumerable<int> Candidates()
    {
        // Only exclusions that have rolled hold a value to avoid, and indexes run to the shorter
        // of the two lists.
        List<T> taken = this.exclusions.Where(other => other.rolled).Select(other => other.value).ToList();
        for (int i = 0; i < this.values.Count && i < this.weights.Count; i++)
        {
            if (this.weights[i] > 0 && !taken.Contains(this.values[i]))
            {
                yield return i;
            }
        }
    }
}
