using System.Collections.Generic;
using UnityEngine;
using Util;

namespace Ropes
{
	/// <summary>
	/// Strands are kept sorted by ID so FindStrandIndex can binary search them.
	/// </summary>
	public class StrandController : MonoBehaviour, LateUpdateReceiver
	{
		// Repositions the strands that lie within the active area.
		public void OnLateUpdate()
		{
			if (this.strands.Count > 0)
			{
				Bounds bounds = this.activeArea.bounds;
				Vector3 center = bounds.center;
				Vector3 extents = bounds.extents;
				float xMax = center.x + extents.x;
				float xMin = center.x - extents.x;
				float yMax = center.y + extents.y;
				float yMin = center.y - extents.y;

				// Vertical centre of the active area, including the collider offset.
				float areaY = this.activeArea.transform.position.y + this.activeArea.offset.y;

				int length = this.strands.Count;

				for (int i = 0; i < length; ++i)
				{
					// Checking the vertical distance first is a quick check to see if we
					// should even bother to check the strand's bounds.
					Strand strand = strands[i];
					// 9.0 is a squared distance, so only strands within 3 units vertically of the
					// area centre get the full bounds test.
					if (strand.CheckVerticalDistance(areaY, 9.0f) &&
						strand.InBounds(xMin, xMax, yMin, yMax))
					{
						//Reposition calls transform properties several times. Calls are not
						//exceedingly expensive, but there are a LOT of them.
						strand.Reposition(true);
					}
				}
			}
			else
			{
				// With no strands left, the controller stops receiving late updates until
				// OnJointCreated registers it again.
				this.registered = false;
				GlobalState.UpdateService.LateUpdates.Remove(this);
			}
		}

		void Start()
		{
			GlobalState.EventService.AddEventHandler<RopeJointCreatedEvent>(OnJointCreated);

			GlobalState.EventService.AddEventHandler<RopeJointDestroyedEvent>(OnJointDestroyed);
		}

		void OnJointCreated(RopeJointCreatedEvent gameEvent)
		{
			if (!this.registered)
			{
				this.registered = true;

				GlobalState.UpdateService.LateUpdates.Add(this);
			}

			RopeJoint joint = gameEvent.joint;

			ulong strandID = StrandID(joint.anchored, joint.anchor);

			int strandIndex = FindStrandIndex(strandID);

			// The index is the insertion point when the ID is absent. This keeps the list sorted
			// and free of duplicate IDs.
			if (strandIndex == this.strands.Count || this.strands[strandIndex].ID != strandID)
			{
				GameObject connection = this.connectionPool.Get(this.connectionPrefab);

				connection.transform.parent = this.transform;

				var strand = new Strand(joint.anchored, joint.anchor, connection, strandID);

				// Connections come from a pool, so the particle is reset before reuse.
				strand.Particle.Reset();
				strand.Reposition();

				this.strands.Insert(strandIndex, strand);
			}
		}

		void OnJointDestroyed(RopeJointDestroyedEvent gameEvent)
		{
			ulong strandID = StrandID(gameEvent.joint.anchored, gameEvent.joint.anchor);

			int strandIndex = FindStrandIndex(strandID);

			if (strandIndex < this.strands.Count && this.strands[strandIndex].ID == strandID)
			{
				Strand strand = this.strands[strandIndex];

				// Plays the particle before the connection goes back to the pool.
				strand.Particle.Play();

				this.connectionPool.Release(strand.Connection);

				this.strands.RemoveAt(strandIndex);
			}
		}

		// Cantor pairing function is used to provide a unique id to a pair of unique keys
		ulong StrandID(GameObject objectA, GameObject objectB)
		{
			ulong idA = (ulong) objectA.GetInstanceID();
			ulong idB = (ulong) objectB.GetInstanceID();

			ulong larger = (idA > idB) ? idA : idB;

			// XOR-ing out the larger ID leaves the smaller, so argument order does not matter.
			ulong remainder = larger ^ idA ^ idB;

			// Example: IDs 3 and 5 give larger 5 and remainder 3, so (8*9)/2 + 3 = 39.
			return (larger + remainder) * (larger + remainder + 1) / 2 + remainder;
		}

		//Binary search for the strand index
		int FindStrandIndex(ulong key)
		{
			// Returns the index of a match, or the insertion point if there is none. An empty list
			// gives 0.
			int low = 0;
			int high = this.strands.Count - 1;

			while (low <= high)
			{
				int mid = (low + high) / 2;

				ulong midId = this.strands[mid].ID;

				if (key < midId)
				{
					high = mid - 1;
				}
				else if (key > midId)
				{
					low = mid + 1;
				}
				else if (key == midId)
				{
					low = mid;

					break;
				}
			}

			return low;
		}

		[SerializeField]
		GameObject connectionPrefab;

		[SerializeField]
		BoxCollider2D activeArea;

		readonly GameObjectPool connectionPool = new GameObjectPool();

		/// <summary>
		/// Preallocated for 375 strands.
		/// </summary>
		readonly List<Strand> strands = new List<Strand>(375);

		bool registered;
	}
}
