/*
 * At Start, spawns the button prefab under this object and copies this hideWhileBoosterActive flag
 * onto its GoldenHeartButton component.
 */
namespace GoldenHeart.UI
{
	using UnityEngine;

	public class GoldenHeartButtonSpawner : MonoBehaviour
	{
		#region Serialized Variables
		[SerializeField]
		private GameObject buttonPrefab;
		[SerializeField]
		[Tooltip("This will set the same option on the prefab after it spawns in")]
		private bool hideWhileBoosterActive;
		#endregion
		
		private void Start()
		{
			// Passing false keeps the prefab's local transform values under the new parent.
			var go = Instantiate(buttonPrefab, this.transform, false);
			go.GetComponent<GoldenHeartButton>().hideWhileBoosterActive = hideWhileBoosterActive;
		}
	}
}
