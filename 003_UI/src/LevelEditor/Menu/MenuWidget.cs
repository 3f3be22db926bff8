/*
 * Level editor bubble menu widget: filtered per bubble by IsValidFor, built by CreateWidget,
 * ranked by SortOrder, and signalling OnWidgetComplete.
 */
using System;
using UnityEngine;

namespace LevelEditor.Menu
{
    public interface MenuWidget
    {
        event Action OnWidgetComplete;

        int SortOrder { get; }

        LevelManipulator Manipulator { get; set; }

        bool IsValidFor(Model.BubbleData bubble);

        GameObject CreateWidget(Model.BubbleData bubble);
    }
}
