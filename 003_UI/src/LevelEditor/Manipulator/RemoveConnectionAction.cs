/*
 * Adds or clears one exclusion between two adjacent bubbles: the clicked quadrant picks the
 * neighbour, each bubble's excludedConnections gets or loses the other's key, and
 * LevelModifiedEvent is dispatched.
 */
using System.Linq;
using Model;

namespace LevelEditor.Manipulator
{
    /// <summary>
    /// Cuts the link between the bubble in the cell and its neighbour on the clicked side (the
    /// quadrants are in the order of BubbleData.GetNeighbors); the alternate action joins them again.
    /// </summary>
    [ManipulatorAction(ManipulatorActionType.RemoveConnection)]
    public class RemoveConnectionAction : ManipulatorAction
    {
        public void Perform(LevelManipulator manipulator, GridPosition gridCoord)
        {
            SetExcluded(manipulator, gridCoord, true);
        }

        public void PerformAlternate(LevelManipulator manipulator, GridPosition gridCoord)
        {
            SetExcluded(manipulator, gridCoord, false);
        }

        private void SetExcluded(LevelManipulator manipulator, GridPosition gridCoord, bool excluded)
        {
            BubbleData model;
            BubbleData neighbor;
            // Quits on a click with no quadrant, an empty cell or an empty neighbouring cell; the
            // quadrant value indexes the neighbour key array.
            if (gridCoord.Quadrant == GridPosition.HexQuadrant.None
                || !manipulator.Models.TryGetValue(BubbleData.GetKey(gridCoord.X, gridCoord.Y), out model)
                || !manipulator.Models.TryGetValue(model.GetNeighbors()[(int)gridCoord.Quadrant], out neighbor))
            {
                return;
            }
            // Both sides change together because LevelLoader.ConnectToNeighbors skips a link
            // excluded on either side, so a link returns only once both lists are cleared.
            Exclude(model, neighbor.Key, excluded);
            Exclude(neighbor, model.Key, excluded);
            GlobalState.EventService.Dispatch(new LevelModifiedEvent());
        }

        private static void Exclude(BubbleData model, int key, bool excluded)
        {
            // Removing the key first keeps it at most once; a null list counts as empty and a
            // fresh array always replaces it.
            var keys = (model.excludedConnections ?? new int[0]).Where(k => k != key).ToList();
            if (excluded)
            {
                keys.Add(key);
            }
            model.excludedConnections = keys.ToArray();
        }
    }
}
