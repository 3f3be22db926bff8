using System.Collections.Generic;
using UnityEngine;

namespace LevelEditor.Manipulator
{
	/// <summary>
	/// Clear action.
	/// </summary>
	[HideAction]
	[ManipulatorAction(ManipulatorActionType.Clear)]
	public class ClearAction : ManipulatorAction
	{
		/// <summary>
		/// Performs the action.
		/// </summary>
		/// <param name="manipulator">Manipulator.</param>
		/// <param name="gridCoord">Grid coordinate.</param>
		public void Perform(LevelManipulator manipulator, GridPosition gridCoord)
		{
			// Views are destroyed before the dictionaries are emptied, because afterwards nothing
			// references them.
			foreach (KeyValuePair<int, GameObject> view in manipulator.Views)
			{
				Object.Destroy(view.Value);
			}
			manipulator.Models.Clear();
			manipulator.Views.Clear();
			GlobalState.EventService.Dispatch(new LevelModifiedEvent());
		}

		/// <summary>
		/// Performs the action.
		/// </summary>
		/// <param name="manipulator">Manipulator.</param>
		/// <param name="gridCoord">Grid coordinate.</param>
		public void PerformAlternate(LevelManipulator manipulator, GridPosition gridCoord)
		{
			// The alternate action clears too. The grid coordinate is ignored.
			Perform(manipulator, gridCoord);
		}
	}
}
