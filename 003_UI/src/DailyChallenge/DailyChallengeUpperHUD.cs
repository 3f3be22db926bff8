/*
 * Swaps the upper HUD for a leaderboard while a daily challenge is being played; otherwise it
 * keeps the regular HUD visible and deactivates its own object.
 */
using UnityEngine;

namespace DailyChallenge
{
    public class DailyChallengeUpperHUD : MonoBehaviour
    {
        [SerializeField] GameObject leaderBoard;
        [SerializeField] GameObject[] regularUpperHud;

        void Start()
        {
            var service = GlobalState.DailyChallengeService;
            if (service.IsPlayingDailyChallenge)
            {
                leaderBoard.SetActive(true);
                foreach (var item in regularUpperHud)
                {
                    item.SetActive(false);
                }
            }
            else
            {
                foreach (var item in regularUpperHud)
                {
                    item.SetActive(true);
                }
                this.gameObject.SetActive(false);
            }
        }
    }
}
