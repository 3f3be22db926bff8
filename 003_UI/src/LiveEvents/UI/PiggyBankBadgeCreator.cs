/*
 * Decides on Start what to do with the Bank live event, but only in the Normal game section. If
 * the event's time is up, the end flow runs right away. Otherwise a badge is instantiated and
 * handlers are added for event completion and purchases. The end flow depends on saved coins: with
 * at least minCoins, the piggy bank popup is queued in front and the event completes when it
 * closes; below that, the event completes at once and the bank data is reset. When this event
 * completes while the badge exists, the badge is destroyed, and the end popup may be queued first.
 * OnDestroy removes both handlers.
 */
using System;
using System.Collections.Generic;
using static GameConfig;
using LiveEvents.Events;
using Questing;
using Store;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace LiveEvents.UI
{
    public class PiggyBankBadgeCreator : MonoBehaviour
    {
        [SerializeField] private GameObject badgePrefab;
        [SerializeField] private RectTransform contentContainer;
        
        private GameObject badge;
        private LiveEvent piggyBankEvent;
        private PiggyBankThreshold piggyBankThreshold;
        private bool hasBuyed;

        private void Start()
        {
            // The threshold is read before the section check because ShowEndPopup, reached from
            // here or from DestroyBadge, compares progress against minCoins.
            piggyBankThreshold = GlobalState.User.bank.GetBankThreshold();
            if (SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.Normal)
            {
                piggyBankEvent = GlobalState.LiveEventService.GetEventByType(QuestType.Bank);

                if (piggyBankEvent != null)
                {
                    // A remaining time of exactly zero also counts as ended.
                    if (piggyBankEvent.TimeRemaining <= 0)
                    {
                        ShowEndPopup();
                    }
                    else
                    {
                        CreateBadge();
                    }    
                }
            }
        }

        private void ShowEndPopup()
        {
            if (piggyBankEvent.Progress >= piggyBankThreshold.minCoins)
            {
                // The same action list is used for both the close and the affirmative actions, so
                // the event completes whichever way the player leaves the popup.
                var completeEvent = new List<Action> {() => {  piggyBankEvent.CompleteEvent(); } };
                // The popup is queued 0.3 seconds later, in front of anything already waiting.
                FrameUtil.AfterDelay(0.3f, () =>
                {
                    GlobalState.PopupService.EnqueueInFront(new LiveEventPopupConfig { Type = PopupType.PiggyBankEventPopup, eventKey = piggyBankEvent.TaskID, closeActions = completeEvent, affirmativeActions = completeEvent });
                });
            }
            else
            {
                // Below minCoins there is nothing to buy, so the event completes and the stored
                // coins are cleared without showing a popup.
                piggyBankEvent.CompleteEvent();
                GlobalState.User.bank.ResetData();
            }
        }

        private void CreateBadge()
        {
            badge = Instantiate(badgePrefab, contentContainer, false);
            GlobalState.EventService.AddEventHandler<LiveEventCompleteEvent>(DestroyBadge);
            GlobalState.EventService.AddEventHandler<PurchaseSuccessEvent>(PurchasePiggyBank); 
        }
        
        private void PurchasePiggyBank(PurchaseSuccessEvent gameEvent)
        {
            // Only a purchase of the bank's own SKU counts; other store purchases leave hasBuyed
            // false.
            if (piggyBankThreshold.sku == gameEvent.storeItem.sku)
            {
                hasBuyed = true;
            }
                
        }
        
        private void DestroyBadge(LiveEventCompleteEvent gameEvent)
        {
            // The badge null check stops work when no badge was created. The key check ignores
            // completion of any other live event.
            if (badge != null && gameEvent.eventKey == piggyBankEvent.ScheduleData.EventKey)
            {
                var popup = GlobalState.PopupService.CurrentPopup;
                // The end popup is shown when the bank popup or the loading popup is the current
                // one.
                if (!hasBuyed && popup != null && (popup.Config.Type == PopupType.PiggyBankEventPopup ||
                    popup.Config.Type == PopupType.GenericLoading))
                {
                    ShowEndPopup();
                }

                Destroy(badge);
            }
        }
        
        private void OnDestroy()
        {
            // Both handlers are removed even if CreateBadge never added them.
            GlobalState.EventService.RemoveEventHandler<LiveEventCompleteEvent>(DestroyBadge);
            GlobalState.EventService.RemoveEventHandler<PurchaseSuccessEvent>(PurchasePiggyBank);
        }
    }
}
