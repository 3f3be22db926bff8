/*
 * Bundles what a level editor click handler needs: the manipulator, action menu, selection, and
 * the container and own RectTransforms.
 */
using LevelEditor.Menu;
using LevelEditor.Selection;
using UnityEngine;

namespace LevelEditor
{
    public interface ClickContext
    {
        LevelManipulator Manipulator { get; }
        BubbleActionMenu Menu { get; }
        RectTransform Container { get; }
        RectTransform Transform { get; }
        EditorSelection Selection { get; }
    }
}
