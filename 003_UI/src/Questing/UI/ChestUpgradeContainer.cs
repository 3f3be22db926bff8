/*
 * Shows the chest upgrade panel: Activate reveals only the bronze-to-silver or silver-to-gold
 * graphic matching the rating, and Start fills in the configured upgrade cost.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Questing.UI
{
	public class ChestUpgradeContainer : MonoBehaviour
	{
		[SerializeField]
		private Text costText;
		[SerializeField]
		private GameObject bronzeToSilver;
		[SerializeField]
		private GameObject silverToGold;

		public void Activate(QuestRatingType rating)
		{
			bronzeToSilver.SetActive(rating == QuestRatingType.Bronze);
			silverToGold.SetActive(rating == QuestRatingType.Silver);
			gameObject.SetActive(true);
		}

		private void Start()
		{
			costText.text = GlobalState.Instance.Config.quests.upgradeCost.ToString();
		}
	}
}
