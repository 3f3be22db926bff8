/*
 * Spawns the chest model for the quest's chest rating under this object and animates it only while
 * the reward is complete but uncollected.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Questing.UI
{
	public class QuestItemEntryChest : MonoBehaviour
	{
		[SerializeField]
		private GameObject bronzeChestPrefab;

		[SerializeField]
		private GameObject silverChestPrefab;

		[SerializeField]
		private GameObject goldChestPrefab;

		private Dictionary<QuestRatingType, GameObject> prefabMap;


		public void Setup(Quest quest)
		{
			prefabMap = new Dictionary<QuestRatingType, GameObject>
			{
				{ QuestRatingType.Bronze, bronzeChestPrefab },
				{ QuestRatingType.Silver, silverChestPrefab },
				{ QuestRatingType.Gold, goldChestPrefab }
			};

			// Any rating other than Bronze, Silver or Gold makes the dictionary lookup throw. Each
			// call instantiates another chest.
			GameObject chestGameObject = Instantiate(prefabMap[quest.ChestRating], transform, false);
			chestGameObject.GetComponent<Animator>().enabled = quest.Complete && !quest.Collected;
		}
	}
}
