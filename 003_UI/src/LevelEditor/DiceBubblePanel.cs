/*
 * Manages dice bubbles. A dice bubble is a board bubble whose RandomColorCycle modifier stores an
 * index into the manipulator's Dice list, written as a decimal string. Activate sets the
 * manipulator up to place that modifier for the chosen definition. Delete removes a definition,
 * then RemoveInstancesFromBoard deletes bubbles that point at it and renumbers those that point
 * past it, so every stored index still matches a list position.
 */
using System.Collections.Generic;
using System.Linq;
using LevelEditor.Manipulator;
using LevelEditor.Views;
using Model;

namespace LevelEditor
{
	/// <summary>
	/// Dice bubble panel.
	/// </summary>
	public sealed class DiceBubblePanel : MysteryBubblePanel
	{
		protected override List<ColorCycleDefinition> DataLocation
		{
			get { return manipulator.Dice; }
		}

		public override void Activate(MysteryColorCycle instance)
		{
			int index = instances.IndexOf(instance);
			manipulator.SetActionType(ManipulatorActionType.PlaceModifier);
			manipulator.SetModifier(new BubbleModifierData
			{
				Type = BubbleModifierType.RandomColorCycle,
				Data = index.ToString()
			});
		}
		
		public override void Delete(MysteryColorCycle instance)
		{
			int index = instances.IndexOf(instance);
			DataLocation.Remove(instance.Definition);
			RemoveInstancesFromBoard(index);
			Remove(instance);
			// After Remove, instances[index] is the entry that followed the deleted one, so each
			// later entry is given its new position plus one.
			for (int i = instances.Count; index < i; ++index)
			{
				instances[index].SetIndex(index + 1);
			}
		}

		public override void RemoveInstancesFromBoard(int removedIndex)
		{
			DeleteBubbleAction deleteAction = new DeleteBubbleAction();
			PlaceBubbleAction placeAction = new PlaceBubbleAction();
			// The loop calls SetBubbleType, so the manipulator state is pushed before the loop and
			// popped after it.
			manipulator.PushState();
			foreach (BubbleData bubble in GetAllDiceBubbles())
			{
				BubbleData.ModifierData diceModifier = bubble.modifiers.First(IsDiceBubble);
				int data = int.Parse(diceModifier.data);
				// Example: deleting index 1 of [A, B, C] removes bubbles holding "1" and rewrites
				// "2" to "1"; bubbles holding "0" are left alone.
				if (data == removedIndex)
				{
					deleteAction.Perform(manipulator, new GridPosition(bubble.X, bubble.Y));
				}
				else if (data > removedIndex)
				{
					diceModifier.data = (data - 1).ToString();
					manipulator.SetBubbleType(bubble.Type);
					placeAction.Perform(manipulator, new GridPosition(bubble.X, bubble.Y));
				}
			}
			manipulator.PopState();
		}

		private BubbleData[] GetAllDiceBubbles()
		{
			// ToArray takes a snapshot, because the caller deletes from Models while it walks this
			// result.
			return manipulator.Models
				.Where(p => p.Value.modifiers != null && p.Value.modifiers.Any(IsDiceBubble))
				.Select(p => p.Value)
				.ToArray();
		}

		private bool IsDiceBubble(BubbleData.ModifierData modifier)
		{
			return modifier.type == BubbleModifierType.RandomColorCycle;
		}
	}
}
