/*
 * Places a visual connection object between two transforms, at their midpoint and turned along the
 * line joining them. InBounds caches both endpoint positions while culling. A lazy Reposition then
 * reuses those cached positions instead of reading the transforms again. ID is the key
 * StrandController uses to keep its strand list sorted.
 */
using Sequence;
using UnityEngine;

namespace Ropes
{
	public sealed class Strand
	{
		public GameObject Connection
		{
			get;
			private set;
		}

		public ParticleReplayer Particle
		{
			get;
			private set;
		}

		public ulong ID
		{
			get;
			private set;
		}

		public Strand(GameObject a, GameObject b, GameObject connection, ulong id)
		{
			this.pointA = a.transform;
			this.pointB = b.transform;

			this.Connection = connection;
			this.Particle = connection.GetComponent<ParticleReplayer>();
			this.connectionTransform = connection.transform;
			this.connectionPosition = this.connectionTransform.position;
			this.ID = id;
		}

		public bool ConnectedTo(GameObject gameObject)
		{
			return gameObject != null
				&& (this.pointA == gameObject.transform || this.pointB == gameObject.transform);
		}

		public void Reposition(bool lazy = false)
		{
			// Lazy mode relies on positions cached by the latest InBounds call. Before any such
			// call the cached values are still the zero vector.
			Vector3 vectorA = !lazy ? this.pointA.position : this.pointAPos;
			Vector3 vectorB = !lazy ? this.pointB.position : this.pointBPos;

			float x1 = vectorA.x;
			float y1 = vectorA.y;

			float x2 = vectorB.x;
			float y2 = vectorB.y;

			float xMid = (x1 + x2) / 2.0f;
			float yMid = (y1 + y2) / 2.0f;
			var position = new Vector3(xMid, yMid, -1.0f);
			this.connectionTransform.position = position;
			this.connectionPosition = position;

			// 57.29578 converts radians to degrees. Example: A at (0,1) and B at (0,0) give
			// atan2(1,0) = 90 degrees; adding 90 gives a rotation of 180 degrees about the z axis.
			float angle = 57.29578f * Mathf.Atan2(y1 - y2, x1 - x2);
			this.connectionTransform.rotation = Quaternion.AngleAxis(angle + 90.0f, Forward);
		}

		// Expects as arguments, the square of the possible distance so that
		// this expensive operation can be avoided.
		public bool CheckVerticalDistance(float other, float threshold)
		{
			// The difference is squared so no square root is needed. For example, a y of 5 against
			// 2 gives 9, which passes a threshold of 9.
			float distance = this.connectionPosition.y - other;
			return distance * distance <= threshold;
		}

		public bool InBounds(float xMin, float xMax, float yMin, float yMax)
		{
			bool bounded = false;

			if (this.pointA != null && this.pointB != null)
			{
				Vector3 posA = this.pointA.position;
				Vector3 posB = this.pointB.position;
				Vector3 posCon = this.connectionPosition;

				// These cached positions are the ones a later lazy Reposition uses.
				this.pointAPos = posA;
				this.pointBPos = posB;

				// The strand counts as visible when either endpoint or its midpoint lies inside
				// the rectangle, with the edges included.
				bounded = posA.x >= xMin && posA.x <= xMax && posA.y >= yMin && posA.y <= yMax
					|| posB.x >= xMin && posB.x <= xMax && posB.y >= yMin && posB.y <= yMax
					|| posCon.x >= xMin && posCon.x <= xMax && posCon.y >= yMin && posCon.y <= yMax;
			}
			else
			{
				Debug.LogWarningFormat(
					"strand has null point {0} to {1}",
					(this.pointA != null) ? this.pointA.position.ToString() : "null",
					(this.pointB != null) ? this.pointB.position.ToString() : "null");
			}

			return bounded;
		}

		readonly Transform pointA;

		readonly Transform pointB;

		private Vector3 pointAPos;
		private Vector3 pointBPos;

		Transform connectionTransform;

		Vector3 connectionPosition;

		static readonly Vector3 Forward = new Vector3(0.0f, 0.0f, 1.0f);
	}
}
