/*
 * Drives one row of the quest list. Setup gives the progress bar and chest their quest, then picks
 * the label, buttons and overlays from whether the quest is complete, collected, or out of time.
 * Taps go to the owning QuestsContainer (reroll, chest info, closing before a level), open the
 * reward popup, or start the target level. Taps are ignored while GlobalState.Blockade reports
 * popup input as blocked. The row listens to quest state for reroll-count changes and to
 * QuestTimeoutEvent for the expired overlay, and OnDestroy removes both subscriptions.
 */
using Localization;
using System.Linq;
using UI.Map;
using UI.Popup;
using UnityEngine;

namespace Questing.UI
{
	public class QuestItemEntry : MonoBehaviour
	{
		private const string QUEST_BUTTON_GO_KEY = "popup_quest_go";
		private const string QUEST_BUTTON_OPEN_KEY = "popup_quest_open";

		[SerializeField]
		private QuestEntryProgress progress;

		[SerializeField]
		private LocalizedText buttonText;

		[SerializeField]
		private GameObject tapReminder;

		[SerializeField]
		private GameObject actionButton;

		[SerializeField]
		private GameObject rerollButton;

		[SerializeField]
		private GameObject chestInfoButton;

		[SerializeField]
		private MapChunkFactory mapChunkFactory;

		[SerializeField]
		private QuestItemEntryChest chest;

		[SerializeField]
		private GameObject completeOverlay;

		[SerializeField]
		private GameObject expiredOverlay;

		private QuestsContainer parentContainer;
		private Quest quest;
		/// <summary>
		/// This starts at zero, so the reroll button is only refreshed once a state change reports
		/// a reroll count different from the last one seen.
		/// </summary>
		private long lastRerollCount;

		public void Setup(QuestsContainer parentContainer, Quest quest)
		{
			this.parentContainer = parentContainer;
			this.quest = quest;

			quest.DisplayViewStartAnalytic();

			State.Quests questState = GlobalState.User.quests;
			GlobalState.User.quests.AddListener(OnStateHandlerChange);

			progress.Setup(quest);

			// A complete quest shows the "open" label and tap reminder with no action, reroll or
			// info buttons. If it is also collected, the whole row is greyed out by Disable.
			if(quest.Complete)
			{
				buttonText.SetLocalizedText(QUEST_BUTTON_OPEN_KEY);
				tapReminder.SetActive(true);

				actionButton.SetActive(false);
				rerollButton.SetActive(false);
				chestInfoButton.SetActive(false);

				if(quest.Collected)
				{
					Disable();
				}
			}
			else if(questState.secondsTilReset == 0)
			{
				TimeLock();
			}
			else
			{
				buttonText.SetLocalizedText(QUEST_BUTTON_GO_KEY);
				tapReminder.SetActive(false);
			}

			chest.Setup(quest);

			GlobalState.EventService.AddEventHandler<QuestTimeoutEvent>(TimeLock);
		}

		public void RerollQuest()
		{
			parentContainer.RerollQuest(this, quest.RatingType);
		}

		public void ShowChestInfo()
		{
			parentContainer.EnableChestInfo();
		}

		/// <summary>
		/// An incomplete quest shows chest info, and a complete but uncollected one collects. A
		/// collected quest does nothing.
		/// </summary>
		public void ChestAction()
		{
			if(!GlobalState.Blockade.PopupInputBlocked)
			{
				if(!quest.Complete)
				{
					ShowChestInfo();
				}
				else if(!quest.Collected)
				{
					CollectReward();
				}
			}
		}


		public void Action()
		{
			if(!GlobalState.Blockade.PopupInputBlocked)
			{
				if(!quest.Complete)
				{
					GoToLevel();
				}
				else
				{
					// CollectReward itself ignores quests that are already collected.
					CollectReward();
				}
			}
		}

		private void CollectReward()
		{
			if(!quest.Collected)
			{
				// The popup goes to the front of the queue. Its affirmative action runs Disable,
				// so the row greys out once the reward is accepted.
				GlobalState.PopupService.EnqueueInFront(new Rewards.QuestsRewardPopupConfig
				{
					Type = PopupType.QuestsReward,
					quest = quest,
					affirmativeActions = new System.Collections.Generic.List<System.Action>
					{
						Disable
					}
				});
			}
		}

		private void GoToLevel()
		{
			// The parent popup closes with the quest's task ID before the level is entered.
			parentContainer.Close(quest.TaskID);
			long level = quest.TargetLevel;
			LevelType type = GetTypeForTargetLevel(level);
			EnterLevelHelper.GoToLevel((int)level, type);
		}

		private LevelType GetTypeForTargetLevel(long level)
		{
			// Single needs exactly one chunk definition whose inclusive MinLevel..MaxLevel range
			// holds the level, for example level 12 in 11–20, and throws otherwise. The level type
			// is then read from the chunk prefab's map button named after the level number.
			GameObject chunk = mapChunkFactory.Definitions.Single(
				(definition) => level >= definition.MinLevel && level <= definition.MaxLevel)
				.Prefab;

			Transform mapButtonGroup = chunk.transform.Find("Map Buttons");
			Transform mapButton = mapButtonGroup.Find(level.ToString());

			return mapButton.GetComponent<MapNodeAnchorData>().levelType;
		}

		private void Disable()
		{
			// Unity's overloaded null check lets the popup callback run safely after this row has
			// been destroyed, for example by a reroll or a list rebuild.
			if(this != null)
			{
				actionButton.SetActive(false);
				rerollButton.SetActive(false);
				tapReminder.SetActive(false);
				chest.gameObject.SetActive(false);
				chestInfoButton.SetActive(false);
				completeOverlay.SetActive(true);
			}
		}

		private void TimeLock()
		{
			// Completed quests keep their normal look when time runs out.
			if(!quest.Complete)
			{
				expiredOverlay.SetActive(true);
			}
		}

		private void OnStateHandlerChange(Observable target)
		{
			long rerollCount = (target as State.Quests).rerolls;
			if(rerollCount != lastRerollCount)
			{
				lastRerollCount = rerollCount;
				// The reroll button shows only for incomplete quests that the quest service allows
				// to be rerolled.
				rerollButton.SetActive(!quest.Complete &&
					GlobalState.QuestService.CanRerollQuest(quest.RatingType));
			}
		}

		private void OnDestroy()
		{
			GlobalState.User.quests.RemoveListener(OnStateHandlerChange);
			GlobalState.EventService.RemoveEventHandler<QuestTimeoutEvent>(TimeLock);
		}
	}
}
