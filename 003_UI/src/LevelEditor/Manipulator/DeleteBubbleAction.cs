using UnityEngine;

namespace LevelEditor.Manipulator
{
	/// <summary>
	/// Delete bubble.
	/// </summary>
	[ManipulatorAction(ManipulatorActionType.DeleteBubble)]
	public class DeleteBubbleAction : ManipulatorAction
	{
		/// <summary>
		/// Performs the action.
		/// </summary>
		/// <param name="manipulator">Manipulator.</param>
		/// <param name="gridCoord">Grid coordinate.</param>
		public void Perform(LevelManipulator manipulator, GridPosition gridCoord)
		{
			var key = Model.BubbleData.GetKey(gridCoord.X, gridCoord.Y);
			// Removing an absent key does nothing, so deleting an empty cell still dispatches the
			// event.
			manipulator.Models.Remove(key);
			// A model may have no view.
			if (manipulator.Views.ContainsKey(key))
			{
				Object.Destroy(manipulator.Views[key]);
				manipulator.Views.Remove(key);
			}
			GlobalState.EventService.Dispatch(new LevelModifiedEvent());
			// Scores are recomputed only after the model is gone.
			manipulator.RecomputeScores();
		}
		
		/// <summary>
		/// Performs the alternate action.
		/// </summary>
		/// <param name="manipulator">Manipulator.</param>
		/// <param name="gridCoord">Grid coordinate.</param>
		public void PerformAlternate(LevelManipulator manipulator, GridPosition gridCoord)
		{
			Perform(manipulator, gridCoord);
		}
	}
}
