using Service;
using Social;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UI.Popup
{
	/// <summary>
	/// This friend entry is used in leaderboards popups
	/// </summary>
	public class LeaderboardEntry : FriendEntry
	{
		private const string KEY_YOU = "leaderboard_entry_you";

		/// ** SERIALIZED **
		[SerializeField] private Sprite[] frames;
		[SerializeField] private Sprite[] numberBubbles;

		[SerializeField] private Image frame;
		[SerializeField] private Image numberBubble;

		[SerializeField] private Text placeText;
		[SerializeField] private Text scoreText;

		/// <summary>
		/// Setup a leaderboard entry with a friend and their score
		/// </summary>
		/// <param name="data">The friend data (stores the friend's scores)</param>
		/// <param name="level">The level we're pulling data for</param>
		/// <param name="rank">The rank of this friend in our leaderboard model</param>
		public void Setup(FriendData data, int level, int rank)
		{
			// data.LevelScores must hold an entry for this level.
			base.Setup(data);

			SetupFrame(data.LevelScores[level], rank);
		}

		public void SetupUser(long score, int rank)
		{
			SetupFrame(score, rank);

			nameText.text = GlobalState.TranslationService.GetTranslationForKey( KEY_YOU );

			FBService fb = SingletonBehaviour<GlobalState>.Instance.Services.Get<FBService>();

			SetPicture(fb.ID, fb.UserProfilePicture);
		}

		private void SetupFrame(long score, int rank)
		{
			placeText.text = rank.ToString();
			scoreText.text = score.ToString();

			// Only the first frames.Length ranks get a special frame and number sprite;
			// numberBubbles must be at least that long.
			if(rank < frames.Length)
			{
				frame.sprite = frames[rank];
				numberBubble.sprite = numberBubbles[rank];
			}
		}
	}
}
