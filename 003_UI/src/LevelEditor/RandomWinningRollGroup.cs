/*
 * Edits one row of the winning roll: which bubble type random group groupIndex must produce,
 * stored in the shared RollPair list it is given. The choice is held as one-hot weights in a
 * private RandomBubbleDefinition and drawn by the inherited weight elements. When an element
 * changes, Update moves the pair to the other enabled type and redraws. Delete only raises
 * OnDelete with the group index, and the owner acts on it.
 */
using Model;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace LevelEditor
{
  public sealed class RandomWinningRollGroup : BubbleWeightEditor
  {
    public event Action<int> OnDelete;

    public void Initialize(BubbleFactory factory, 
      List<PuzzleData.RollPair> values, int groupIndex)
    {
      this.factory = factory;
      this.values = values;
      this.groupIndex = groupIndex;
      // Labels are one-based, e.g. groupIndex 0 shows "R1".
      groupLabel.text = string.Format("R{0}", groupIndex + 1);
      // Elements are counted before creation, so only those at or past the old count get an
      // OnChange handler.
      var count = elements.Count;
      UpdateWeightValues();
      CreateWeightElements(factory, definition.weights);

      for (int i = count, n = elements.Count; i < n; i++)
      {
        elements[i].OnChange += Update;
      }
    }

    public void Delete()
    {
      if (OnDelete != null)
        OnDelete(groupIndex);
    }

    private int GetCurrentValue()
    {
      // Falls back to 0 when no pair has this group's index.
      var value = 0;
      for (int i = 0, n = values.Count; i < n; i++)
      {
        var pair = values[i];
        if (pair.index == groupIndex)
        {
          value = ( int ) values[i].value;
          break;
        }
      }
      return value;
    }

    private void UpdateWeightValues()
    {
      var value = GetCurrentValue();
      for (int i = 0, n = definition.weights.Length; i < n; i++)
      {
        // One-hot weights: a value of 2 gives 1 at position 2 and 0 everywhere else.
        definition.weights[i] = Convert.ToInt32(i == value);
      }
    }

    private void Update()
    {
      var value = GetCurrentValue();

      // Prevent selecting the only available value:
      var availableIndex = value;
      for (int i = 0, n = definition.weights.Length; i < n; i++)
      {
        // The first position other than the current value that still has a positive weight becomes
        // the new value. For example, weights on at 2 (current) and 4 pick 4.
        if (i != value && definition.weights[i] > 0)
        {
          availableIndex = i;
          break;
        }
      }

      if (availableIndex != value)
      {
        var index = values.FindIndex(pair => pair.index == groupIndex);
        values[index] = new PuzzleData.RollPair
        {
          index = groupIndex,
          value = ( BubbleType ) availableIndex
        };
        UpdateWeightValues();
        CreateWeightElements(factory, definition.weights);
      }
    }

    [UnityEngine.SerializeField] private Text groupLabel;
    private List<PuzzleData.RollPair> values;
    private BubbleFactory factory;
    private readonly RandomBubbleDefinition definition = new RandomBubbleDefinition();
    private int groupIndex;
  }
}
