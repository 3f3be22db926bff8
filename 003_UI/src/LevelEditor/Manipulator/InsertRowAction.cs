/*
 * Inserts or removes a pair of grid rows at the clicked row. Perform moves every bubble whose Y is
 * at least the clicked row to Y + 2. PerformAlternate deletes the clicked row and the next one,
 * then moves rows from Y + 2 back by two. Example: clicking row 3 moves rows 3..8 to 5..10, and
 * the alternate deletes rows 3 and 4 and moves 5..10 back to 3..8. Both paths re-key Models and
 * Views, then call VerifyConnections and dispatch LevelModifiedEvent.
 */
using Model;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Util;

namespace LevelEditor.Manipulator
{
	/// <summary>
	/// Insert row.
	/// </summary>
	[HideAction]
	[ManipulatorAction(ManipulatorActionType.InsertRow)]
	public class InsertRowAction : ManipulatorAction
	{
		/// <summary>
		/// Performs the action.
		/// </summary>
		/// <param name="manipulator">Manipulator.</param>
		/// <param name="gridCoord">Grid coordinate.</param>
		public void Perform(LevelManipulator manipulator, GridPosition gridCoord)
		{
			ShiftRows(manipulator, gridCoord.Y, 2);
		}

		/// <summary>
		/// Performs the action alternate.
		/// </summary>
		/// <param name="manipulator">Manipulator.</param>
		/// <param name="gridCoord">Grid coordinate.</param>
		public void PerformAlternate(LevelManipulator manipulator, GridPosition gridCoord)
		{
			RemoveRows(manipulator, gridCoord.Y, gridCoord.Y + 1);
			ShiftRows(manipulator, gridCoord.Y + 2, -2);
		}
		
		private void RemoveRows(LevelManipulator manipulator, params int[] rows)
		{
			var rowList = rows.ToList();
			var models = manipulator.Models;
			var views = manipulator.Views;
			var removed = models
				.Where(p => rowList.Contains(p.Value.Y))
				.Select(p => p.Value.Key)
				.ToArray();
			foreach (int key in removed)
			{
				// Every removed model must have a view, or views[key] throws.
				Object.Destroy(views[key]);
				models.Remove(key);
				views.Remove(key);
			}
		}

		private void ShiftRows(LevelManipulator manipulator, int start, int delta)
		{
			var models = manipulator.Models;
			var views = manipulator.Views;
			var modelsToShift = models.Where(p => p.Value.Y >= start).Select(p => p.Value).ToArray();
			var viewsToShift = modelsToShift.Select(m => views[m.Key]).ToArray();
			// All shifted entries are removed before any is added back; otherwise a bubble moved
			// from row 3 to 5 would overwrite one still keyed at row 5.
			foreach (var model in modelsToShift)
			{
				models.Remove(model.Key);
				views.Remove(model.Key);
			}
			for (int i = 0; i < modelsToShift.Length; ++i)
			{
				var oldModel = modelsToShift[i];
				GameObject view = viewsToShift[i];
				var newModel = oldModel.CloneAt(oldModel.X, oldModel.Y + delta);
				view.transform.localPosition = PlaceBubbleAction.GetBubbleLocation(newModel.X, newModel.Y);
				models[newModel.Key] = newModel;
				views[newModel.Key] = view;
			}

			manipulator.VerifyConnections();
			GlobalState.EventService.Dispatch(new LevelModifiedEvent());
		}
	}
}
