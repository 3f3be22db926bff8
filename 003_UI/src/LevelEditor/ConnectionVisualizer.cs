/*
 * Draws each neighbour connection between the level's bubbles as a thick line while
 * connection-removal mode is on. Toggle switches the manipulator into RemoveConnection and listens
 * for level changes to redraw. A later ActionChangedEvent turns the overlay off and unregisters
 * both handlers.
 */
using LevelEditor.Manipulator;
using Model;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LevelEditor
{
	public class ConnectionVisualizer : Graphic
	{
		[SerializeField]
		private float lineWidth;
		[SerializeField]
		private LevelManipulator manipulator;
		
		private bool active;

		public void Toggle()
		{
			if (!this.active)
			{
				this.active = true;
				GlobalState.EventService.AddEventHandler<LevelModifiedEvent>(this.SetVerticesDirty);
				this.manipulator.SetActionType(Manipulator.ManipulatorActionType.RemoveConnection);
				// Registered after the switch to RemoveConnection, so only later action changes
				// reach Disable.
				GlobalState.EventService.AddEventHandler<ActionChangedEvent>(this.Disable);
				this.SetVerticesDirty();
			}
			else
			{
				// active is not cleared here; Disable does that.
				this.manipulator.SetActionType(Manipulator.ManipulatorActionType.DeleteBubble);
			}
		}

		protected override void OnPopulateMesh(VertexHelper vertexHelper)
		{
			vertexHelper.Clear();

			int index = 0;

			if (this.active)
			{
				var connections = this.GetConnections();

				foreach (var connection in connections)
				{
					// Both vectors are the same perpendicular. For points (0,0,0) and (1,0,0) each
					// is (0,1,0), so with lineWidth 2 the quad corners are (0,±1,0) and (1,±1,0).
					Vector3 leftDir = Vector3.Cross(connection[0] - connection[1], Vector3.forward).normalized;
					Vector3 rightDir = Vector3.Cross(connection[1] - connection[0], Vector3.back).normalized;

					vertexHelper.AddVert(new UIVertex() { position = (connection[0] + ((this.lineWidth / 2) * leftDir)) });
					vertexHelper.AddVert(new UIVertex() { position = (connection[0] + (-(this.lineWidth / 2) * leftDir)) });
					vertexHelper.AddVert(new UIVertex() { position = (connection[1] + ((this.lineWidth / 2) * rightDir)) });
					vertexHelper.AddVert(new UIVertex() { position = (connection[1] + (-(this.lineWidth / 2) * rightDir)) });

					// Two triangles over the four vertices just added form the quad, and index
					// tracks the first of those vertices.
					vertexHelper.AddTriangle(index + 1, index, index + 2);
					vertexHelper.AddTriangle(index + 1, index + 2, index + 3);

					index += 4;
				}
			}
		}

		private void Disable()
		{
			this.active = false;
			GlobalState.EventService.RemoveEventHandler<ActionChangedEvent>(this.Disable);
			GlobalState.EventService.RemoveEventHandler<LevelModifiedEvent>(this.SetVerticesDirty);
			this.SetVerticesDirty();
		}

		private List<Vector3[]> GetConnections()
		{
			List<Vector3[]> connections = new List<Vector3[]>();
			List<int> handledIds = new List<int>();
				
			foreach (KeyValuePair<int, BubbleData> item in this.manipulator.Models)
			{
				// A bubble is marked before its neighbours are checked, so each pair is added
				// once, from whichever bubble comes first.
				handledIds.Add(item.Key);
				Vector3 first = PlaceBubbleAction.GetBubbleLocation(item.Value.X, item.Value.Y);

				// Excluded connections and neighbour ids missing from Models produce no line.
				var neighborIds = item.Value.GetNeighbors().Except(item.Value.excludedConnections ?? new int[0]);

				foreach (int neighborId in neighborIds)
				{
					if (this.manipulator.Models.ContainsKey(neighborId) && !handledIds.Contains(neighborId))
					{
						BubbleData neighbor = this.manipulator.Models[neighborId];
						Vector3 second = PlaceBubbleAction.GetBubbleLocation(neighbor.X, neighbor.Y);
						connections.Add(new Vector3[] { first, second });
					}
				}
			}

			return connections;
		}
	}
}
