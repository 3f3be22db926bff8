/*
 * A carousel card for one collectible set: its item list is visible only while the card is
 * selected, and its gradient only while the set is surfaced. Claiming collects a completed set and
 * opens a claim popup; closing that popup reselects this card.
 */
using UnityEngine;
using System;
using UI.Popup;
using Collectables.Model;
using Service;

namespace Collectables.UI
{
    public class CarouselEntry : SetEntry
    {
        [SerializeField] private GameObject gradient;

        public override void UpdateState(bool selected)
        {
            base.UpdateState(selected);
            entryItems.gameObject.SetActive(selected);
            gradient.SetActive(State == CollectablesSetState.Surfaced);
        }

        public void Claim()
        {
            // While popup input is blocked, nothing happens: the set is not collected and no popup
            // is queued.
            if (!GlobalState.Blockade.PopupInputBlocked)
            {
                GlobalState.Collectables.CollectSet(set.ID);
                PopupService popupService = GlobalState.PopupService;
                var popupConfig = new CollectablesClaimPopupConfig
                {
                    Type = PopupType.CollectablesClaim,
                    set = set,
                    closeActions = new System.Collections.Generic.List<System.Action>() { Collect }
                };

                popupService.EnqueueInFront(popupConfig);
            }
        }

        private void Collect()
        {
            Select(true);
        }

    }
}
