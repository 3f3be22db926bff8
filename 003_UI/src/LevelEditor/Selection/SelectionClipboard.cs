/*
 * Provides cut, copy and paste for the selection. Copy keeps a list of the selected bubble
 * objects. Paste places CloneAt copies of them at the same cells as a new action, recording what
 * they cover in previous so that a later move or delete can restore it.
 */
using System.Linq;
using System.Collections.Generic;
using Model;
using UnityEngine;

namespace LevelEditor.Selection
{
  public sealed class SelectionClipboard : SelectionManipulator
  {
    public void Cut()
    {
      if (selection.Active.Count > 0)
      {
        // Copy runs before the delete so that the clipboard holds the bubbles being removed.
        Copy();
        deleter.Delete();
      }
    }

    public void Copy()
    {
      if (selection.Active.Count > 0)
      {
        clipboard = selection.Active.ToList();
      }
    }

    public void Paste()
    {
      if (clipboard != null)
      {
        manipulator.BeginNewAction();
        selection.Clear();
        foreach (var bubble in clipboard)
        {
          // AddPrevious reads the model now at that cell, before Emplace replaces it.
          selection.AddPrevious(bubble.X, bubble.Y);
          selection.Active.Add(bubble.CloneAt(bubble.X, bubble.Y));
        }

        selection.Emplace(selection.Active);
        selection.UpdateHighlights();
      }
    }

    [SerializeField] private LevelManipulator manipulator;
    [SerializeField] private SelectionDeleter deleter;

    private List<BubbleData> clipboard;
  }
}
