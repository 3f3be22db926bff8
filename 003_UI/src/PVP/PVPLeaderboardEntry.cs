/*
 * Fills one leaderboard row for the group member at a given rank index: animator style, name,
 * place, portrait and a progress bar scaled to the leader's progress. The local player's row shows
 * their max level and a localized label in place of their name. Other rows show how far ahead or
 * behind that member is.
 */
using System;
using Service;
using UnityEngine;
using UnityEngine.UI;

namespace PVP
{
	public class PVPLeaderboardEntry : PVPEntryStyler
	{
		#region Fields


		[SerializeField] private Text userName = null;
		[SerializeField] private Text progressText = null;
		[SerializeField] private Text ordinalPosition = null;
		[SerializeField] private Image progressBar = null;
		[SerializeField] private Transform progressIndicator = null;
		[SerializeField] private Image portrait = null;
		[SerializeField] private string aheadLocalizationKey = "";
		[SerializeField] private string behindLocalizationKey = "";
		[SerializeField] private string levelLocalizationKey = "";
		[SerializeField] private string youLocalizationKey = "";

		#endregion

		#region Public


		public void Initialize(int position)
		{
			TranslationService translationService = GlobalState.TranslationService;
			PVPService pvpService = GlobalState.PVPService;
			User user = pvpService.Positions[position];
			// Positions is ordered best first, so index 0 is the leader whose progress defines a
			// full bar.
			User topPlayer = pvpService.Positions[0];
			Style(position + 1, user == pvpService.User);
			userName.text = user.display.name;
			ordinalPosition.text = user.OrdinalPosition;
			// The divisor is at least 1, so progress 30 against a leader's 60 fills half the bar,
			// and a leader at 0 gives an empty bar instead of a division by zero.
			progressBar.fillAmount = (float)user.Progress / Mathf.Max(1, (float)topPlayer.Progress);
			portrait.sprite = pvpService.GetPVPPortrait(user);

			//Ensures alignment with bar marker.
			float newXPosition = (progressBar.rectTransform.rect.width * progressBar.fillAmount);
			progressIndicator.localPosition = new Vector3(newXPosition, progressIndicator.localPosition.y);

			if (user == pvpService.User) {
				string levelText = translationService.GetTranslationForKey(levelLocalizationKey);
				progressText.text = string.Format(levelText, GlobalState.User.maxLevel);
				userName.text = translationService.GetTranslationForKey(youLocalizationKey);
			} else {
				// Zero counts as ahead; a difference of -4 picks the behind text and shows 4.
				string progressTranslationKey = user.ProgressDifference >= 0L ? aheadLocalizationKey : behindLocalizationKey;
				progressText.text = string.Format(translationService.GetTranslationForKey(progressTranslationKey), Math.Abs(user.ProgressDifference));
			}
		}


		#endregion
	}
}
