/*
 * Tracks the editor's selected bubbles and moves them on the grid. active holds the selected
 * bubble data, and previous holds the bubbles that sat under the selection when it was placed, so
 * a transform or delete can put them back. ApplyTransformation lifts the selection off the grid,
 * restores what it covered, lets the caller move the bubbles, records what lies under the new
 * positions, and then places the selection. Highlight objects are pooled: highlightCount counts
 * those taken by AddHighlight, and UpdateHighlights re-places them all from active.
 */
using LevelEditor.Manipulator;
using Model;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LevelEditor.Selection
{
  public sealed class EditorSelection : MonoBehaviour
  {
    public SelectionBuffer Active
    {
      get { return active; }
    }

    public SelectionBuffer Previous
    {
      get { return previous; }
    }

    /// <summary>
    /// Hidden highlights stay in the pool for reuse.
    /// </summary>
    public void Clear()
    {
      active.Clear();
      previous.Clear();

      foreach (var highlight in highlights)
        highlight.SetActive(false);

      highlightCount = 0;
    }

    public void Add(int x, int y)
    {
      if (!active.Contains(BubbleData.GetKey(x, y)))
      {
        // AddToBuffer stores a bubble only if the cell has a model, while the highlight is placed
        // either way.
        AddToBuffer(active, x, y);
        AddHighlight(x, y);
      }
    }

    public void AddPrevious(int x, int y)
    {
      AddToBuffer(previous, x, y);
    }

    public void Toggle(int x, int y)
    {
      var key = BubbleData.GetKey(x, y);

      if (!active.Contains(key))
      {
        Add(x, y);
      }
      else
      {
        // The last used highlight is hidden. UpdateHighlights then moves the rest onto the
        // remaining bubbles, so which highlight object sits where may change.
        active.Remove(key);
        --highlightCount;
        highlights[highlightCount].SetActive(false);
        UpdateHighlights();
      }
    }

    public void ApplyTransformation(Action<SelectionBuffer> transformation)
    {
      // Order matters. The selection is removed, bubbles from previous under its current keys are
      // restored, and the caller moves the data. Keys are then rebuilt for the new positions and
      // previous is filled from the models there. Only then is the selection placed, because
      // placing it first would make previous record the selection itself.
      Remove(active);
      EmplaceMasked(previous, active);

      transformation(active);
      active.UpdateKeys();
      UpdatePrevious();
      Emplace(active);

      UpdateHighlights();
      manipulator.VerifyConnections();
    }

    public void Emplace(SelectionBuffer buffer)
    {
      ConditionalEmplace(buffer, _ => true);
    }

    public void EmplaceMasked(SelectionBuffer buffer, SelectionBuffer mask)
    {
      // Only buffer bubbles whose key is also in mask are placed.
      ConditionalEmplace(buffer, b => mask.GetItemByKey(b.Key) != null);
    }

    public void UpdateHighlights()
    {
      var index = 0;
      foreach (var bubble in active)
      {
        // Existing pool entries are reused before new highlights are created. Leftovers past the
        // selection's size are hidden below.
        if (index < highlights.Count)
        {
          highlights[index].SetActive(true);
          var t = highlights[index].GetComponent<RectTransform>();
          t.localPosition = PlaceBubbleAction.GetBubbleLocation(bubble.X, bubble.Y);
        }
        else
        {
          AddHighlight(bubble.X, bubble.Y);
        }

        ++index;
      }

      for (; index < highlights.Count; ++index)
      {
        highlights[index].SetActive(false);
      }
    }

    private void AddToBuffer(SelectionBuffer buffer, int x, int y)
    {
      var key = BubbleData.GetKey(x, y);
      if (manipulator.Models.ContainsKey(key))
      {
        buffer.Add(manipulator.Models[key]);
      }
    }

    private void AddHighlight(int x, int y)
    {
      if (highlights.Count <= highlightCount)
      {
        // The pool grows only when every highlight is in use.
        highlights.Add(Instantiate(highlightPrefab, transform, false));
      }

      highlights[highlightCount].SetActive(true);
      var t = highlights[highlightCount].GetComponent<RectTransform>();
      t.localPosition = PlaceBubbleAction.GetBubbleLocation(x, y);
      ++highlightCount;
    }

    private void ConditionalEmplace(SelectionBuffer buffer, Predicate<BubbleData> predicate)
    {
      // The manipulator's bubble type is switched to each bubble's type so the placer draws it,
      // and restored afterwards. Bubbles failing IsValidCoordinate are skipped.
      var originalType = manipulator.BubbleType;
      buffer.Each(bubble =>
      {
        if (predicate(bubble) && BaseActionProcessor.IsValidCoordinate(bubble.X, bubble.Y))
        {
          // The model entry is replaced by this bubble object before the placer runs.
          manipulator.Models[bubble.Key] = bubble;
          manipulator.SetBubbleType(bubble.Type);
          placer.Perform(manipulator, new GridPosition(bubble.X, bubble.Y));
        }
      });
      manipulator.SetBubbleType(originalType);
    }

    private void Remove(SelectionBuffer buffer)
    {
      buffer.Each(bubble =>
      {
        deleter.Perform(manipulator, new GridPosition(bubble.X, bubble.Y));
      });
    }

    private void UpdatePrevious()
    {
      // Records the models now at the selection's keys. AddPrevious skips empty cells.
      previous.Clear();

      foreach (var bubble in active)
      {
        AddPrevious(bubble.X, bubble.Y);
      }
    }

    [SerializeField] private LevelManipulator manipulator;
    [SerializeField] private GameObject highlightPrefab;

    private readonly SelectionBuffer active = new SelectionBuffer();
    private readonly SelectionBuffer previous = new SelectionBuffer();
    private readonly List<GameObject> highlights = new List<GameObject>();
    private int highlightCount;
    private readonly PlaceBubbleAction placer = new PlaceBubbleAction();
    private readonly DeleteBubbleAction deleter = new DeleteBubbleAction();
  }

  /// <summary>
  /// Holds selected bubble data keyed by BubbleData.Key. Adding a bubble whose key is already
  /// present replaces the entry.
  /// </summary>
  public sealed class SelectionBuffer : IEnumerable<BubbleData>
  {
    public int Count
    {
      get { return items.Count; }
    }

    public void Clear()
    {
      items.Clear();
    }

    public void Add(BubbleData data)
    {
      items[data.Key] = data;
    }

    public void Remove(int key)
    {
      items.Remove(key);
    }

    public bool Contains(int key)
    {
      return items.ContainsKey(key);
    }

    public void Each(Action<BubbleData> action)
    {
      foreach (var bubble in this)
      {
        action(bubble);
      }
    }

    public void UpdateKeys()
    {
      // Rebuilds the keys after bubbles move. Dictionary.Add throws if two moved bubbles now share
      // a key.
      var list = new List<BubbleData>(items.Values);
      items.Clear();

      foreach (var bubble in list)
      {
        items.Add(bubble.Key, bubble);
      }
    }

    public BubbleData GetItemAtLocation(int x, int y)
    {
      return GetItemByKey(BubbleData.GetKey(x, y));
    }

    public BubbleData GetItemByKey(int key)
    {
      // Returns null when no bubble has the key.
      return !items.ContainsKey(key) ? null : items[key];
    }

    public IEnumerator<BubbleData> GetEnumerator()
    {
      return items.Values.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    private Dictionary<int, BubbleData> items = new Dictionary<int, BubbleData>();
  }
}
