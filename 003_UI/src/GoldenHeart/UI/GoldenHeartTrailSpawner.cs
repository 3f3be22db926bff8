namespace GoldenHeart.UI
{
	using UnityEngine;
	
	/// <summary>
	/// Instantiates Heart Trail visual effect to play on Receive Popup close
	/// </summary>
	public class GoldenHeartTrailSpawner : MonoBehaviour
	{
		#region Serialized Variables
		[SerializeField]
		private Transform popupTransform;
		[SerializeField]
		private GameObject trailPrefab;
		#endregion
		
		public void SpawnGoldenHeartTrail()
		{
			// The trail goes two levels above the popup so it is not a child of it. popupTransform
			// needs a grandparent.
			var parent = popupTransform.parent.parent;
			Instantiate(trailPrefab, parent, false);
		}
	}
}
