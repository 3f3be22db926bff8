using System.Linq;
using Model;

namespace LevelEditor.Manipulator
{
    /// <summary>
    /// Takes the manipulator's kind of modifier off the bubble in the cell, or every modifier when
    /// none is chosen.
    /// </summary>
    [ManipulatorAction(ManipulatorActionType.DeleteModifier)]
    public class DeleteModifierAction : ManipulatorAction
    {
        public void Perform(LevelManipulator manipulator, GridPosition gridCoord)
        {
            BubbleData model;
            if (manipulator.Models.TryGetValue(BubbleData.GetKey(gridCoord.X, gridCoord.Y), out model) && model.modifiers != null)
            {
                BubbleModifierInfo modifier = manipulator.Modifier;
                model.modifiers = modifier == null ? null : model.modifiers.Where(m => m.type != modifier.Type).ToArray();
                manipulator.CreateView(model);
                GlobalState.EventService.Dispatch(new LevelModifiedEvent());
            }
        }

        public void PerformAlternate(LevelManipulator manipulator, GridPosition gridCoord)
        {
            Perform(manipulator, gridCoord);
        }
    }
}
