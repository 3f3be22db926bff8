/*
 * Gives the bubble in the clicked cell the manipulator's chosen modifier, rebuilds its view and
 * dispatches LevelModifiedEvent; the alternate click hands off to DeleteModifierAction.
 */
using System.Linq;
using Model;

namespace LevelEditor.Manipulator
{
    /// <summary>
    /// Gives the bubble in the cell the manipulator's modifier, replacing one of the same type.
    /// </summary>
    [ManipulatorAction(ManipulatorActionType.PlaceModifier)]
    public class PlaceModifierAction : ManipulatorAction
    {
        public void Perform(LevelManipulator manipulator, GridPosition gridCoord)
        {
            BubbleData model;
            BubbleModifierInfo modifier = manipulator.Modifier;
            // Nothing happens when no modifier is chosen or the cell is empty.
            if (modifier != null && manipulator.Models.TryGetValue(BubbleData.GetKey(gridCoord.X, gridCoord.Y), out model))
            {
                // A null list counts as empty; dropping the same type first keeps one entry per
                // type, so [A:1, B] plus A:2 gives [B, A:2].
                var modifiers = (model.modifiers ?? new BubbleData.ModifierData[0]).Where(m => m.type != modifier.Type).ToList();
                modifiers.Add(new BubbleData.ModifierData { type = modifier.Type, data = modifier.Data });
                model.modifiers = modifiers.ToArray();
                manipulator.CreateView(model);
                GlobalState.EventService.Dispatch(new LevelModifiedEvent());
            }
        }

        public void PerformAlternate(LevelManipulator manipulator, GridPosition gridCoord)
        {
            new DeleteModifierAction().Perform(manipulator, gridCoord);
        }
    }
}
