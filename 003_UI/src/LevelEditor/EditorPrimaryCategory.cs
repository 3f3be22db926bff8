/*
 * Top-level level editor categories; None is -1, leaving Basic at 0.
 */
using UnityEngine;

namespace LevelEditor
{
    public enum EditorPrimaryCategory
    {
        None = -1,
        Basic = 0,
        Modes = 1, // special modes
        Obstacle = 2,
        Booster = 3
    }
}
