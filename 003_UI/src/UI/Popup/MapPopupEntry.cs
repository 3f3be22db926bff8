/*
 * Fills one world row of the map popup: star progress, level range, world number and name, an
 * asynchronously loaded icon, markers for friends listed under the world's levels, and a locked
 * state. Selecting the row hands the world number back to the owning MapPopup.
 */
using System.Collections.Generic;
using System.Linq;
using Social;
using Service;
using Model;
using UI.Map;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace UI.Popup
{
	public class MapPopupEntry : MonoBehaviour
	{
		private const int NUM_STARS_PER_LEVEL = 3;
		private const string MAP_WORLD_NAME_KEY = "map_world_name_";

		/// ******************************
		/// MEMBER VARIABLES
		/// ******************************
		#region Member Variables
		/// * SERIALIZED *
		[SerializeField] private Text					worldNumber;
		[SerializeField] private Localization.LocalizedText	worldName;
		[SerializeField] private Localization.LocalizedText	levelsText;
		[SerializeField] private Text					starsText;
		[SerializeField] private GameObject				friendAnchor;
		[SerializeField] private GameObject				friendPrefab;
		[SerializeField] private Image					mapIcon;

		/// * UNSERIALIZED *
		private bool locked;
		private MapPopup owner;

		#endregion // Member Variables

		/// ******************************
		/// PUBLIC
		/// ******************************
		#region Public 

		/// <summary>
		/// Setup a map entry from the map data and our friends data
		/// </summary>
		/// <param name="mapData">We'll create this from the level data</param>
		/// <param name="friends">Data about the user's friends</param>
		public void Setup(MapChunkDefinition mapData, FBFriendService friends, MapPopup ownerPopup)
		{
			owner = ownerPopup;

			// Three stars per level over an inclusive range, so levels 21 to 40 give 20 levels and
			// 60 stars.
			long totalWorldStars = ((mapData.MaxLevel + 1) - mapData.MinLevel) * NUM_STARS_PER_LEVEL;
			long userWorldStars = 0;

			UserStateService userState = GlobalState.User;

			//Get the stars for the entire world
			List<FriendData> friendsInThisWorld = new List<FriendData>();
			// Friend lookups are skipped when there is no service or no friend data downloaded
			// yet.
			bool downloadedFriends = friends != null && friends.FriendsMaxLevels.Count > 0;
			for(int level = (int)mapData.MinLevel; level <= mapData.MaxLevel; level++)
			{
				userWorldStars += userState.levels[level].stars;

				List<FriendData> friendsInThisLevel;
				// Friends listed under any level in the world's range are gathered for this row.
				if(downloadedFriends && friends.FriendsMaxLevels.TryGetValue(level, out friendsInThisLevel))
				{
					friendsInThisWorld.AddRange(friendsInThisLevel);
				}
			}

			foreach(FriendData friend in friendsInThisWorld)
			{
				GameObject temp = Instantiate(friendPrefab, friendAnchor.transform, false);
				temp.GetComponent<MapPopupFriendEntry>().Setup(friend);
			}

			starsText.text = string.Format("{0}/{1}", userWorldStars, totalWorldStars);
			levelsText.ReformatText(mapData.MinLevel.ToString(), mapData.MaxLevel.ToString());

			string worldID = mapData.WorldID.ToString();
			worldNumber.text = worldID;

			worldName.SetLocalizedText(MAP_WORLD_NAME_KEY + worldID);

			// SetupIconSprite falls back to the generic map_icon sprite when none is delivered.
			GlobalState.AssetService.LoadAssetAsync<Sprite>( string.Format( "map_icon_{0}", worldID ), SetupIconSprite );

			// Stored rather than applied, because Start pushes it to the Animator; MapPopup calls
			// Setup right after Instantiate, before Start runs.
			locked = mapData.MinLevel > userState.maxLevel;
		}

		public void Start()
		{
			Animator animator = GetComponent<Animator>();
			animator.SetBool("locked", locked);
		}

		public void ToggleHideFriends()
		{
			friendAnchor.SetActive(!friendAnchor.activeSelf);
		}

		public void GoToWorld()
		{
			// The world ID is read back from the number label that Setup filled.
			owner.GoToWorld(Convert.ToInt32(worldNumber.text));
		}

		private void SetupIconSprite( Sprite iconSprite )
		{
			mapIcon.sprite = iconSprite ?? GlobalState.AssetService.LoadAsset<Sprite>( "map_icon" );
		}

		#endregion // Public
	}
}
