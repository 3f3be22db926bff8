/*
 * Offers heart popups: Start may queue OutOfHearts automatically after a delay, and
 * DisplayCurrentAcquireHeartsPopup picks a popup on demand.
 */
namespace UI.Callbacks
{
	using Popup;
	using UnityEngine;
	using UnityEngine.UI;

	using TMPro;

	public class DisplayAcquireHearts : MonoBehaviour
	{
		#region Serialized Variables
		[SerializeField]
		private float delayBeforeShowing = 1f;
		[SerializeField]
		private bool displayAutomaticPopup = true;
		#endregion

		public void Start()
		{
			// The automatic popup needs the flag set, zero hearts, a return scene other than the
			// map and no unlimited lives; failing any check skips it.
			if (displayAutomaticPopup == true
				&& GlobalState.User.purchasables.hearts.quantity == 0
				&& GlobalState.SceneService.ReturnScene != "Scenes/Map"
				&& GlobalState.User.purchasables.hearts.UnlimitedLives == false)
			{
				PopupHelper.EnqueueWithDelay(this.delayBeforeShowing,
					new GenericPopupConfig()
					{
						Type = PopupType.OutOfHearts
					}
				);
			}
		}
		
        public void DisplayCurrentAcquireHeartsPopup()
        {
            // A tap while input is blocked does nothing.
            if (GlobalState.Blockade.InputBlocked == true) {
                return;
            }
            
            long hearts = GlobalState.User.purchasables.hearts.quantity;

            // Zero hearts opens OutOfHearts, and any other count opens FullHearts.
            var popupType = hearts == 0 ? PopupType.OutOfHearts : PopupType.FullHearts;
            
			PopupHelper.Enqueue(popupType);
        }
	}
}
