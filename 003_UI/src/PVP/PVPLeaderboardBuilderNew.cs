/*
 * Builds the leaderboard like PVPLeaderboardBuilder, but when the pvpBindRewards A/B flag is on it
 * uses a prefab that also shows each place's final reward. Under that flag the separate rewards
 * button is hidden. userContainsReward records whether the local player's place has a mapped
 * reward.
 */
using System.Collections.Generic;
using Service;
using UnityEngine;


namespace PVP
{
	public class PVPLeaderboardBuilderNew : MonoBehaviour
	{
		#region Fields


		[SerializeField] private GameObject entryPrefab = null;
		[SerializeField] private GameObject newEntryPrefab = null;
        [SerializeField] private GameObject rewardsButton = null;
		[SerializeField] private Transform contentTransform = null;
		public bool userContainsReward = false;


		private const int ENTRY_SIZE = 170;
		private const int OFFSET_BASE = 100;
		private const int CONTENT_CAPACITY = 4;


        #endregion


		#region Lifecycle


		public void Start()
		{
			// Builds Entry according to group member's size.
			int indexUntil = GlobalState.PVPService.Positions.Count;
			for (int i = 0; i < indexUntil; i++) {

				
                if(!GlobalState.Instance.Config.abtest.pvpBindRewards)
                {
                    GameObject entry;
                    entry = Instantiate(entryPrefab, contentTransform, false);

                    PVPLeaderboardEntry leaderboardEntry = entry.GetComponent<PVPLeaderboardEntry>();
                    leaderboardEntry.Initialize(i);
                }
                else
                {
					// Maps each place to its reward tier; the loop stops before to, so a tier from
					// 1 to 4 covers keys 1, 2 and 3, and two tiers sharing a key would make Add
					// throw.
					Dictionary<int, FinalRewardInfo> finalRewards = new Dictionary<int, FinalRewardInfo>();
					foreach(FinalRewardInfo fri in GlobalState.PVPService.Event.finalRewards){
						long from = fri.from;
						for(int j = 0; j < fri.to - fri.from; j++){
							finalRewards.Add((int)from + j, fri);
						}
					}
					
                    
                    GameObject entry;
                    entry = Instantiate(newEntryPrefab, contentTransform, false);
                    PVPLeaderboardEntryNew leaderboardEntryNew = entry.GetComponent<PVPLeaderboardEntryNew>();

					leaderboardEntryNew.Initialize(i, finalRewards);

					// Position is 1-based and i is 0-based, so place 2 matches i = 1.
					if(GlobalState.PVPService.User.Position - 1 == i)
					{
						// True when the map holds more than i entries: with six mapped places,
						// index 4 gives true and index 7 gives false.
						userContainsReward = finalRewards.Count > i;
					}
                }
			}

            rewardsButton.SetActive(!GlobalState.Instance.Config.abtest.pvpBindRewards);
            

			// Reposition anchor point of contents when current user isn't amongst the top 3
			if (GlobalState.PVPService.User.Position > 3) {
				// With the taller 170-unit rows, place 5 shifts the content by 100 + 2 × 170 =
				// 440.
				long distanceUserAvatarFromTopContent = OFFSET_BASE + (GlobalState.PVPService.User.Position - 3) * ENTRY_SIZE;
				contentTransform.localPosition = new Vector3(contentTransform.localPosition.x, contentTransform.localPosition.y + distanceUserAvatarFromTopContent);
			}
		}


        #endregion
    }
}
