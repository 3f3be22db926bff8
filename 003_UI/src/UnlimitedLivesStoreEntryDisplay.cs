/*
 * Shows an unlimited-lives duration given in seconds as whole hours, passed as the first argument
 * to a translated format string. For example, 5400 shows as "1".
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UnlimitedLivesStoreEntryDisplay : MonoBehaviour 
{
	[SerializeField]
	Text countText;

	private const string LOCALIZATION_STRING = "event_coinstore_time";

	public void Setup(int count)
	{
        TimeSpan timeSpan = new TimeSpan(count * TimeSpan.TicksPerSecond);
        string textLocalized = GlobalState.TranslationService.GetTranslationForKey(LOCALIZATION_STRING);
		countText.text = string.Format(textLocalized, Math.Floor(timeSpan.TotalHours).ToString());
	}
}
