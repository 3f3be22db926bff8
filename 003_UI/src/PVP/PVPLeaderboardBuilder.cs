/*
 * Fills the leaderboard with one entry per ranked group member. When the local player is below
 * third place, it shifts the content so their row stays in view.
 */
using Service;
using UnityEngine;


namespace PVP
{
	public class PVPLeaderboardBuilder : MonoBehaviour
	{
		#region Fields


		[SerializeField] private GameObject entryPrefab = null;
		[SerializeField] private Transform contentTransform = null;


		private const int ENTRY_SIZE = 160;
		private const int OFFSET_BASE = 100;
		private const int CONTENT_CAPACITY = 4;


        #endregion


		#region Lifecycle


		public void Start()
		{
			// Builds Entry according to group member's size.
			int indexUntil = GlobalState.PVPService.Positions.Count;
			for (int i = 0; i < indexUntil; i++) {
				GameObject entry = Instantiate(entryPrefab, contentTransform, false);
				PVPLeaderboardEntry leaderboardEntry = entry.GetComponent<PVPLeaderboardEntry>();
				leaderboardEntry.Initialize(i);
			}

			// Reposition anchor point of contents when current user isn't amongst the top 3
			if (GlobalState.PVPService.User.Position > 3) {
				// Each place below third adds one entry height: place 5 gives 100 + 2 × 160 = 420
				// units added to the content's y position.
				long distanceUserAvatarFromTopContent = OFFSET_BASE + (GlobalState.PVPService.User.Position - 3) * ENTRY_SIZE;
				contentTransform.localPosition = new Vector3(contentTransform.localPosition.x, contentTransform.localPosition.y + distanceUserAvatarFromTopContent);
			}
		}


        #endregion
    }
}
