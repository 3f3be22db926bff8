/*
 * Lists the reachable worlds in the map popup, one MapPopupEntry each, and keeps the entries so
 * the friends toggle can act on all of them. A chosen world is reached by adding a map transition
 * to the config's close actions and then closing the popup.
 */
using System.Collections.Generic;
using Service;
using Social;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using UI.Map;
using Util;

namespace UI.Popup 
{
	public class MapPopup : Popup 
	{
		private const long COMING_SOON_LEVEL_ID = -1;
		private const string HIDE_FRIENDS_TEXT_KEY = "popup_map_hidefriends";
		private const string SHOW_FRIENDS_TEXT_KEY = "popup_map_showfriends";

		/// ******************************
		/// MEMBER VARIABLES
		/// ******************************
		#region Member Variables
		[SerializeField] private MapChunkFactory		mapChunkFactory;
		[SerializeField] private Transform				scrollingContent;
		[SerializeField] private GameObject				worldEntryPrefab;
		[SerializeField] private Localization.LocalizedText buttonText;

		private bool friendsHidden;

		private List<MapPopupEntry> allMapEntries = new List<MapPopupEntry>();

		#endregion // Member Variables

		/// ******************************
		/// PUBLIC
		/// ******************************
		#region Public
		public override void Setup(PopupConfig genericConfig )
        {
			base.Setup(genericConfig);

			// Friends start shown, so the button first offers to hide them.
			buttonText.text = GlobalState.TranslationService.GetTranslationForKey(HIDE_FRIENDS_TEXT_KEY);

			FBFriendService friendService = SingletonBehaviour<GlobalState>.Instance.Services.Get<FBFriendService>();

			foreach(MapChunkDefinition location in mapChunkFactory.Definitions)
			{
				//Go to coming soon, normal world otherwise
				if(location.WorldID != COMING_SOON_LEVEL_ID && location.MinLevel <= SingletonBehaviour<GlobalState>.Instance.Config.level.maxLevel && location.WorldID < 10000)
				{
					GameObject temp = Instantiate(worldEntryPrefab, scrollingContent, false);
					MapPopupEntry entry = temp.GetComponent<MapPopupEntry>();
					entry.Setup(location, friendService, this);
					allMapEntries.Add(entry);
				}
			}
		}

		public void PressHideButton()
		{
			// The label is picked from the state before the flip, so hiding friends switches it to
			// the show text. Each entry flips its own anchor, so the entries stay in step only if
			// they all start in the same state.
			buttonText.SetLocalizedText(friendsHidden ? HIDE_FRIENDS_TEXT_KEY : SHOW_FRIENDS_TEXT_KEY);

			foreach(var entry in allMapEntries)
			{
				entry.ToggleHideFriends();
			}
			friendsHidden = !friendsHidden;
		}

		public void GoToWorld(int worldID)
		{
			// The close-action list is created on first use, and worldID is captured by the queued
			// lambda.
			if ( genericConfig.closeActions == null )
				genericConfig.closeActions = new List<System.Action>( 1 );

			genericConfig.closeActions.Add( () => { MapTransition.GoToWorld( worldID ); } );

			Close();
		}

		#endregion // Public
	}
}
