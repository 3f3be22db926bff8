/*
 * Builds the leaderboard on Start from the service's current level positions, one row per player
 * in list order, using a separate prefab for the local user.
 */
using UnityEngine;

namespace DailyChallenge
{
    public class DailyChallengeLeaderboardPopulator : MonoBehaviour
    {
        const int FIRST_NAME = 0;
        [SerializeField] RectTransform leaderboardContainer;
        [SerializeField] GameObject otherPlayersLeaderboardEntryPrefab;
        [SerializeField] GameObject userLeaderboardEntryPrefab;

        void Start()
        {
            var service = GlobalState.DailyChallengeService;
            DailyChallengeLeaderboardEntry leaderboardEntry;
            var playerPositions = service.CurrentLevelPositions();
            int count = playerPositions.Count;
            for (int i = 0; i < count; i++)
            {
                DailyChallengeUser player = playerPositions[i];
                GameObject entry;
                // A reference comparison with the service's user object decides which row gets the
                // local user's prefab.
                if (player == service.User)
                {
                    entry = GameObject.Instantiate(userLeaderboardEntryPrefab, leaderboardContainer, false);
                }
                else
                {
                    entry = GameObject.Instantiate(otherPlayersLeaderboardEntryPrefab, leaderboardContainer, false);
                }
                leaderboardEntry = entry.GetComponent<DailyChallengeLeaderboardEntry>();
                leaderboardEntry.SetPortrait(service.GetPortrait(player));
                // Ranks are 1-based and follow list order, so index 0 shows "1".
                leaderboardEntry.SetPositionLabel((i + 1).ToString());
                // Only the part before the first space is shown, e.g. "Ana Maria Lopez" becomes
                // "Ana"; the entry then shortens it further if it is long.
                var nameSplitted = player.display.name.Split(new char[]{' '});
                leaderboardEntry.SetNameLabel(nameSplitted[FIRST_NAME]);
                leaderboardEntry.SetBirdsRescuedLabel(service.CurrentLevelTotalBirdsRescued(player).ToString());

            }
        }
    }
}
