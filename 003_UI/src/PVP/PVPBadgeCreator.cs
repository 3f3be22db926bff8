/*
 * Shows a single PVP badge entry inside a container while a PVP event is available, and removes it
 * when the final reward is claimed. Start builds the badge at once when the service already has
 * event and group data and the named download is present. Otherwise it waits for
 * GroupAssignedEvent, which PVPEventHandler.Update dispatches after a group reply. Every
 * subscription made here is dropped again in OnDestroy.
 */
using LiveEvents.UI;
using Service;
using UnityEngine;


namespace PVP
{
	public class PVPBadgeCreator : MonoBehaviour
	{
		#region Fields


		[SerializeField] private GameObject entryPrefab = null;
		[SerializeField] private RectTransform contentContainer = null;

		private GameObject entry = null;
		public string eventID;

		#endregion

        #region Lifecycle
        void Start()
		{
            if (GlobalState.PVPService.Enabled && AssetsDownloaded())
            {
                CreateBadge();
            }
            else
            {
                GlobalState.EventService.AddEventHandler<GroupAssignedEvent>(OnGroupAssigned);
            }

			// This subscription is made on either path, so each newly assigned event rebuilds the
			// badge.
			GlobalState.EventService.AddEventHandler<NewPVPEventAddedEvent>(CreateBadge);
		}
        #endregion

        #region Events
        private void OnGroupAssigned() 
		{
			GlobalState.EventService.RemoveEventHandler<GroupAssignedEvent>(OnGroupAssigned);
			CreateBadge();
		}

		private void CreateBadge()
		{
            // Only builds if user should be in the Map
            if (!GlobalState.Instance.InNormalSection)
            {
                return;
            }

            // Any earlier badge is removed first, so repeated rebuilds never stack more than one
            // entry.
            DestroyBadge();
            entry = Instantiate(entryPrefab, contentContainer, false);
			LiveEventEntry liveEventEntry = entry.GetComponent<LiveEventEntry>();
			if (liveEventEntry != null) {
				liveEventEntry.SetupPVP();
			}

			// DestroyBadge unsubscribes itself from this event before removing the entry.
			GlobalState.EventService.AddEventHandler<ClaimedFinalRewardEvent>(DestroyBadge);
		}

        void DestroyBadge()
		{
			if (entry != null) {
				GlobalState.EventService.RemoveEventHandler<ClaimedFinalRewardEvent>(DestroyBadge);
				Destroy(entry);
			}
		}

		void OnDestroy()
		{
			GlobalState.EventService.RemoveEventHandler<GroupAssignedEvent>(OnGroupAssigned);
			GlobalState.EventService.RemoveEventHandler<NewPVPEventAddedEvent>(CreateBadge);
			GlobalState.EventService.RemoveEventHandler<ClaimedFinalRewardEvent>(DestroyBadge);
		}
        #endregion

        private bool AssetsDownloaded()
        {
            var assetsToLoad = new string[] { "event_intro_caldevanKart_bg" };
            return DLCAssetsHelper.VerifyDownloadedAssets(assetsToLoad);
        }
    }
}
