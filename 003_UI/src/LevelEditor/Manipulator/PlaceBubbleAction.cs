using System.Linq;
using System.Reflection;
using Model;
using Modifiers;
using UnityEngine;

namespace LevelEditor.Manipulator
{
    /// <summary>
    /// Puts a bubble of the manipulator's type in the cell; a bubble already there takes the type
    /// and keeps its modifiers, a new one gets the default modifiers of its type.
    /// </summary>
    [ManipulatorAction(ManipulatorActionType.PlaceBubble)]
    public class PlaceBubbleAction : ManipulatorAction
    {
        /// <summary>
        /// Width of a bubble and height of a row on the editor's board, in its units.
        /// </summary>
        private const float BUBBLE_WIDTH = 51.326702f;
        private const float ROW_HEIGHT = 44.450226f;

        /// <summary>
        /// The centre of the cell, from the board's top-left corner (y grows upward, so rows go
        /// down); odd rows are shifted half a bubble to the right.
        /// </summary>
        public static Vector3 GetBubbleLocation(int x, int y)
        {
            return new Vector3((x + 0.5f + 0.5f * (y & 1)) * BUBBLE_WIDTH, -(y + 0.5f) * ROW_HEIGHT);
        }

        public void Perform(LevelManipulator manipulator, GridPosition gridCoord)
        {
            int key = BubbleData.GetKey(gridCoord.X, gridCoord.Y);
            BubbleData model;
            if (manipulator.Models.TryGetValue(key, out model))
            {
                model.Type = manipulator.BubbleType;
            }
            else
            {
                model = new BubbleData(gridCoord.X, gridCoord.Y, manipulator.BubbleType);
                model.modifiers = GetDefaultModifiers(manipulator.BubbleType);
                manipulator.Models[key] = model;
            }
            manipulator.CreateView(model);
            GlobalState.EventService.Dispatch(new LevelModifiedEvent());
            manipulator.RecomputeScores();
        }

        public void PerformAlternate(LevelManipulator manipulator, GridPosition gridCoord)
        {
            new DeleteBubbleAction().Perform(manipulator, gridCoord);
        }

        private static BubbleData.ModifierData[] GetDefaultModifiers(BubbleType type)
        {
            FieldInfo field = typeof(BubbleType).GetField(type.ToString());
            DefaultModifiersAttribute attribute = field == null ? null : field.GetCustomAttribute<DefaultModifiersAttribute>();
            if (attribute == null)
            {
                return null;
            }
            return attribute.Modifiers.Select(modifierType =>
            {
                BubbleModifier modifier = BubbleModifierFactory.GetModifier(modifierType);
                return new BubbleData.ModifierData { type = modifierType, data = modifier != null ? modifier.DefaultValue : string.Empty };
            }).ToArray();
        }
    }
}
