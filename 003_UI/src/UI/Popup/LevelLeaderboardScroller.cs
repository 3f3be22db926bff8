/*
 * Fills a level's leaderboard scroll list. When FBService is logged in it asks FBFriendService for
 * the friends' data for that level and builds the entries in the callback; otherwise it takes the
 * empty path at once. Friend and user entries are ranked and stacked highest first, and the
 * connect buttons are swapped to match.
 */
using Social;
using Service;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UI.Popup
{
	public class LevelLeaderboardScroller : MonoBehaviour 
	{
		[SerializeField] private GameObject largeConnectButton;
		[SerializeField] private GameObject smallConnectButton;
		[SerializeField] private GameObject leaderboardEntryPrefab;
		[SerializeField] private Transform scrollArea;

		private int currentLevel;
		private bool ignoreCallbacks;

		/// <summary>
		/// Setup the leaderboards scroller for the specific level
		/// </summary>
		/// <param name="level">The level to show scores for</param>
		public void Setup(int level)
		{
			currentLevel = level;

			FBFriendService friendService = SingletonBehaviour<GlobalState>.Instance.Services.Get<FBFriendService>();

			FBService fb = SingletonBehaviour<GlobalState>.Instance.Services.Get<FBService>();

			if(fb.LoggedIn)
			{
				friendService.GetFriendDataForLevelHighPriority(level, SetupLeaderboard);
			}
			else
			{
				SetupLeaderboard(null);
			}
		}

		private void OnDestroy()
		{
			// Marks the object as gone, so a friend-data callback that arrives after destruction
			// is ignored.
			ignoreCallbacks = true;
		}

		private void SetupLeaderboard(FriendData[] data)
		{
			if(ignoreCallbacks)
			{
				return;
			}

			//Dont continue if nobody here has made it to this level yet!
			if(data == null || data.Length == 0)
			{
				// On this path the large connect button stays visible and the small one is hidden.
				smallConnectButton.SetActive(false);
				return;
			}

			largeConnectButton.SetActive(false);

			UserStateService userState = GlobalState.User;

			long userScore = userState.levels[currentLevel].score;
			// Ranks count down from one past the friend count, and each new entry is moved to the
			// top. With friends listed lowest score first, friends at 100, 300 and 500 and a user
			// at 250 end up as 500 rank 1, 300 rank 2, user rank 3 and 100 rank 4.
			int userRank = 1 + data.Length;

			bool usedUserScore = false;

			foreach(FriendData friend in data)
			{
				if(friend.LevelScores[currentLevel] >= userScore && !usedUserScore)
				{
					GameObject userEntry = Instantiate(leaderboardEntryPrefab, scrollArea, false);
					userEntry.GetComponent<LeaderboardEntry>().SetupUser(userScore, userRank);
					usedUserScore = true;
					userRank--;
					userEntry.transform.SetAsFirstSibling();
				}

				GameObject friendEntry = Instantiate(leaderboardEntryPrefab, scrollArea, false);
				friendEntry.GetComponent<LeaderboardEntry>().Setup(friend, currentLevel, userRank);
				userRank--;
				friendEntry.transform.SetAsFirstSibling();
			}

			// The user beat every friend, so their entry goes on top at rank 1.
			if(!usedUserScore)
			{
				GameObject userEntry = Instantiate(leaderboardEntryPrefab, scrollArea, false);
				userEntry.GetComponent<LeaderboardEntry>().SetupUser(userScore, userRank);
				userEntry.transform.SetAsFirstSibling();
			}

			smallConnectButton.SetActive(true);
			// The small connect button is shown after all entries, at the bottom of the list.
			smallConnectButton.transform.SetAsLastSibling();
		}
	}
}
