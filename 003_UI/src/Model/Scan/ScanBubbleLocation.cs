/*
 * Pairs a fixed grid offset with the index of the scan group it should move to, so a location can
 * be reassigned between groups without changing its position.
 */
using UnityEngine;

namespace Model.Scan
{
	[System.Serializable]
	public class ScanBubbleLocation
	{
		[SerializeField]
		[ReadOnly]
		Vector2 location;

		[SerializeField]
		int moveToGroupIndex;

		public ScanBubbleLocation(Vector2 location, int groupIndex)
		{
			this.location = location;
			this.moveToGroupIndex = groupIndex;
		}

		public int MoveToGroupIndex
		{
			get
			{
				return moveToGroupIndex;
			}
			set
			{
				moveToGroupIndex = value;
			}
		}

		public Vector2 Location
		{
			get
			{
				return location;
			}
		}
	}
}
