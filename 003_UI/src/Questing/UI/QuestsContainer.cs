/*
 * Owns the quest list inside the quests popup. Awake finds the parent popup, builds the entries,
 * shows the expired page if the reset timer is already zero, and subscribes to list updates and
 * timeouts. Entries are created asynchronously and staggered in time. A reroll replaces one entry
 * in place at its old position. The purchase and expired pages offer more time for coins. Closing
 * the expired page, or running out of time with every quest complete, dispatches QuestResetEvent
 * instead.
 */
using Service;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UI.Popup;
using Util;

namespace Questing.UI
{
	public class QuestsContainer : MonoBehaviour
	{
		private const string BUTTON_TAG_YES = "ButtonYes";
		private const string BUTTON_TAG_CLOSE = "ButtonClose";
		/// <summary>
		/// Each entry appears one step after the previous one, so three quests appear at 0.33 s,
		/// 0.66 s and 0.99 s.
		/// </summary>
		private const float QUEST_ENTRY_LOAD_DELAY = 0.33f;

		[SerializeField]
		private GameObject entriesContainer;

		[SerializeField]
		private WeakPrefab entryPrefab;

		[SerializeField]
		private GameObject chestInfoPage;

		[SerializeField]
		private GameObject purchaseTimePage;

		[SerializeField]
		private GameObject expiredTimePage;

		private Future<TopBar> topBar;
		private QuestAndCollectionsPopup popupParent;
		private bool chestInfoPageListenerAdded;

		public void Awake()
		{
			popupParent = GetComponentInParent<QuestAndCollectionsPopup>();
			UpdateQuestEntries();

			if(GlobalState.User.quests.secondsTilReset == 0)
			{
				EnableTimeoutPurchase();
			}

			EventService eventService = GlobalState.EventService;
			eventService.AddEventHandler<UpdateQuestsEvent>(UpdateQuestEntries);
			eventService.AddEventHandler<QuestTimeoutEvent>(EnableTimeoutPurchase);
		}

		public void RerollQuest(QuestItemEntry entryToReroll, QuestRatingType ratingType)
		{
			// The slot is recorded before the old row is destroyed, so the asynchronously created
			// replacement can be moved back into the same position.
			int index = entryToReroll.transform.GetSiblingIndex();

			QuestService questService = GlobalState.QuestService;
			Destroy(entryToReroll.gameObject);
			questService.RerollQuest(ratingType);

			// The replacement quest is looked up by rating after the service has rerolled it.
			Quest newQuest = questService.Quests[ratingType];
			CreateQuestItemEntry(newQuest, (entry) =>
			{
				entry.transform.SetSiblingIndex(index);
			});
		}

		public void EnableChestInfo()
		{
			chestInfoPage.SetActive(true);
			Button okayButton = chestInfoPage.GetComponentInChildren<Button>();

			// The flag keeps the close listener from being added again each time the page is
			// opened.
			if(!chestInfoPageListenerAdded)
			{
				chestInfoPageListenerAdded = true;
				okayButton.onClick.AddListener(() =>
				{
					chestInfoPage.SetActive(false);
				});
			}
		}

		public void Close(string taskID)
		{
			popupParent.Close(taskID);
		}

		private void CreateQuestItemEntry(Quest quest, Action<QuestItemEntry> callback = null)
		{
			entryPrefab.InstantiateAsync(entriesContainer.transform, (GameObject newObject) =>
			{
				QuestItemEntry entry = newObject.GetComponent<QuestItemEntry>();
				entry.Setup(this, quest);

				if(callback != null)
				{
					callback(entry);
				}
			});
		}

		public void PurchaseMoreTime()
		{
			QuestService questService = GlobalState.QuestService;
			int cost = questService.TimeExtensionCost();

			// Without enough coins, the store popup opens and no time is bought.
			if(GlobalState.User.purchasables.coins.quantity < cost)
			{
				GlobalState.PopupService.EnqueueInFront(new GenericPopupConfig
				{
					Type = PopupType.DefaultStore,
					Priority = PopupPriority.High
				});
				return;
			}

			questService.PurchaseMoreTime();

			// topBar is only assigned by EnableTimePurchase or EnableTimeoutPurchase, so one of
			// them must have run first. Both time pages hide once the top bar's outro finishes.
			topBar.Value.PlayOutro((AbstractGoTween tween) =>
			{
				purchaseTimePage.SetActive(false);
				expiredTimePage.SetActive(false);
			});
		}

		public void EnableTimePurchase()
		{
			purchaseTimePage.SetActive(true);

			Button[] buttons = purchaseTimePage.GetComponentsInChildren<Button>();
			// Buttons are routed by tag: "ButtonYes" buys time and "ButtonClose" just hides the
			// page.
			foreach(Button b in buttons)
			{
				if(b.tag == BUTTON_TAG_YES)
				{
					b.onClick.AddListener(PurchaseMoreTime);
				}
				else if(b.tag == BUTTON_TAG_CLOSE)
				{
					b.onClick.AddListener(() =>
					{
						purchaseTimePage.SetActive(false);
					});
				}
			}

			// The top bar instance is fetched once and then reused.
			topBar = topBar ?? PopupHelper.GetTopBarInstance(gameObject, true);
		}

		public void EnableTimeoutPurchase()
		{
			QuestService questService = GlobalState.QuestService;
			// When every quest is already complete there is nothing to extend, so the reset is
			// dispatched instead of showing the expired page.
			if(questService.AllQuestsCompleted())
			{
				GlobalState.EventService.Dispatch(new QuestResetEvent());
			}
			else
			{
				expiredTimePage.SetActive(true);

				Button[] buttons = expiredTimePage.GetComponentsInChildren<Button>();
				foreach(Button b in buttons)
				{
					if(b.tag == BUTTON_TAG_YES)
					{
						b.onClick.AddListener(PurchaseMoreTime);
					}
					else if(b.tag == BUTTON_TAG_CLOSE)
					{
						// Declining here accepts the reset and hides the page.
						b.onClick.AddListener(() =>
						{
							GlobalState.EventService.Dispatch(new QuestResetEvent());
							expiredTimePage.SetActive(false);
						});
					}
				}

				topBar = topBar ?? PopupHelper.GetTopBarInstance(gameObject, true);
			}
		}

		private void UpdateQuestEntries()
		{
			// Unity defers Destroy until the end of the frame, so the old rows can be removed
			// while iterating the container's children.
			foreach(Transform child in entriesContainer.transform)
			{
				Destroy(child.gameObject);
			}

			QuestService questService = SingletonBehaviour<GlobalState>.Instance.Services.Get<QuestService>();
			float delay = QUEST_ENTRY_LOAD_DELAY;

			foreach(var pair in questService.Quests)
			{
				// Copying the quest into a local gives each delayed callback its own quest.
				Quest q = pair.Value;
				FrameUtil.AfterDelay(delay, () =>
				{
					CreateQuestItemEntry(q);
				});
				delay += QUEST_ENTRY_LOAD_DELAY;
			}
		}

		private void OnDestroy()
		{
			// The handlers are unsubscribed so later events don't reach a destroyed container.
			GlobalState.EventService.RemoveEventHandler<UpdateQuestsEvent>(UpdateQuestEntries);
			GlobalState.EventService.RemoveEventHandler<QuestTimeoutEvent>(EnableTimeoutPurchase);
		}
	}
}
