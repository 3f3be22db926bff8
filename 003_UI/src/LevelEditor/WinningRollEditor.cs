/*
 * Builds the list of winning-roll groups for the level's first roll, plus its win-rate field.
 * values is the manipulator's Rolls[0] list itself, so adding, removing and re-indexing pairs
 * edits the level directly. indices keeps the sorted group numbers that decide which group UI
 * shows which pair. Groups are rebuilt from that list whenever random bubbles change. The win rate
 * is clamped and written back to the manipulator after each edit.
 */
using Model;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor
{
  public sealed class WinningRollEditor : RandomGroupCollection<RandomWinningRollGroup>
  {
    public WinningRollEditor(LevelManipulator manipulator, GameObject prefab, 
      RectTransform content) : 
      base(manipulator, prefab, content)
    {
      winRateField = content.GetComponentInChildren<InputField>();
      winRateField.onEndEdit.AddListener(OnWinRateEdit);
      GetValuesFromManipulator();
      GlobalState.EventService.AddEventHandler<RandomBubblesChangedEvent>(RebuildGroups);
    }

    public float Height
    {
      // Adds one row beyond the groups, e.g. 3 groups take 4 rows of RowHeight.
      get { return ( Count + 1 ) * RowHeight; }
    }

    public int WinRate
    {
      get { return int.Parse(winRateField.text); }
      set { winRateField.text = value.ToString(); }
    }

    public void Add(int groupIndex)
    {
      if (!indices.Contains(groupIndex))
      {
        // This must come before CreateGroup, because InitializeGroup reads the last entry of
        // indices. A new group starts on Blue, and a duplicate index is ignored.
        indices.Add(groupIndex);
        values.Add(new PuzzleData.RollPair
        {
          index = groupIndex,
          value = BubbleType.Blue
        });
        CreateGroup();
        // Sorting re-initializes every group so that groups[i] shows indices[i].
        SortGroups();
        Invalidate();
      }
    }

    public void Remove(int groupIndex)
    {
      if(indices.Contains(groupIndex))
      {
        var index = indices.IndexOf(groupIndex);
        values.RemoveAll(pair => pair.index == groupIndex);
        indices.RemoveAt(index);
        DeleteGroup(index);
      }

      // Shift remaining indexes:
      for (int i = 0, n = values.Count; i < n; i++)
      {
        // Every pair above the removed index moves down by one, e.g. removing group 1 from 0, 1
        // and 3 leaves 0 and 2.
        values[ i ] = new PuzzleData.RollPair()
        {
          index = ( values[ i ].index < groupIndex )? values[ i ].index : values[ i ].index - 1,
          value = values[ i ].value
        };
      }
      RebuildGroups();
      Invalidate();
    }

    public void DisableGroupUpdates()
    {
      foreach (var group in groups)
        group.enabled = false;
    }

    public void RebuildGroups()
    {
      GetValuesFromManipulator();
      // Copied first because values is Rolls[0] itself, which the Clear below empties.
      var lastGroups = new List<PuzzleData.RollPair>(values);
      DeleteAll();
      values.Clear();
      indices.Clear();

      for (int i = 0, n = lastGroups.Count; i < n; i++)
      {
        Add(lastGroups[ i ].index);
        // Add appends a Blue pair. Overwriting it with the saved pair keeps the group's chosen
        // type.
        values[ values.Count - 1 ] = lastGroups[ i ];
      }
      SortGroups();
    }

    protected override void InitializeGroup(RandomWinningRollGroup group)
    {
      // CreateGroup hands over the newest group here, so it takes the index just added.
      var index = indices[indices.Count - 1];
      group.Initialize(manipulator.BubbleFactory, values, index);
      group.OnDelete += Remove;
    }

    private void SortGroups()
    {
      indices.Sort();
      for (int i = 0, n = indices.Count; i < n; i++)
      {
        groups[i].Initialize(manipulator.BubbleFactory, values, indices[i]);
      }
    }

    private void GetValuesFromManipulator()
    {
      if (manipulator.Rolls.Count < 1)
        manipulator.Rolls.Add(new List<PuzzleData.RollPair>());

      var existingIndices = new HashSet<int>();
      var toRemove = new List<PuzzleData.RollPair>();
      for( int i = 0, n = manipulator.Rolls[ 0 ].Count; i < n; i++ )
      {
        var pair = manipulator.Rolls[ 0 ][ i ];
        // Keeps the first pair for each group index and collects later duplicates. These are
        // removed after the loop, so the list is not changed while it is being read.
        if( !existingIndices.Contains( pair.index ) )
          existingIndices.Add( pair.index ); 
        else
        {
          toRemove.Add( pair );
          Debug.Log( "removing " + pair.index + ", " + pair.value );
        }
      }

      foreach( var m in toRemove )
        manipulator.Rolls[ 0 ].Remove( m );

      values = manipulator.Rolls[0];
      WinRate = manipulator.WinRate;
    }

    private void OnWinRateEdit(string value)
    {
      int intValue;
      try
      {
        // Out-of-range input is clamped, e.g. "150" becomes 100, and text that is not a number
        // becomes 0. The field is then rewritten to show the stored value.
        intValue = Mathf.Clamp(int.Parse(value), 0, 100);
      }
      catch (System.FormatException)
      {
        intValue = 0;
      }
      catch (System.OverflowException)
      {
        intValue = value.Trim().StartsWith("-") ? 0 : 100;
      }

      winRateField.text = intValue.ToString();
      manipulator.WinRate = intValue;
    }

    private List<PuzzleData.RollPair> values;
    private readonly List<int> indices = new List<int>();
    private InputField winRateField;
  }
}
