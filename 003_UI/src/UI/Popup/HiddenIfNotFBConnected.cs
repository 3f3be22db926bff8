/*
 * At Start, if FBService reports no login, presses the map popup's hide button so its label and
 * friend markers switch together. It then deactivates this object and the hide-friends label, so
 * no friend controls remain on screen.
 */
using Service;
using UnityEngine;
using Util;

namespace UI.Popup
{
	public class HiddenIfNotFBConnected : MonoBehaviour 
	{
		/// ******************************
		/// MEMBER VARIABLES
		/// ******************************
		#region Member Variables
		/// * SERIALIZED *
		[SerializeField] private Localization.LocalizedText	hideFriendsText;

		[SerializeField] private MapPopup mapPopup;

		#endregion // Member Variables

		private void Start()
		{
			if ( !SingletonBehaviour<GlobalState>.Instance.Services.Get<FBService>().LoggedIn )
			{
				mapPopup.PressHideButton();
				gameObject.SetActive(false);
				hideFriendsText.gameObject.SetActive(false);
			}
		}
	}	
}
