/*
 * Shows portraits of friends whose max level matches the map node this object sits under, using
 * its parent's name as the level number. When the user is logged in, up to one friend per Image
 * slot is filled in and activated, and all portraits are hidden on logout.
 */
using System;
using System.Linq;
using Service;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace Social
{
	//disables friends portraits if they are not logged in
	public class MapNodeFriends : MonoBehaviour
	{
		[SerializeField]
		private Image[] portraits;

		//sets portraits for this monument
		private void Start()
		{
			
			FBService fbService = SingletonBehaviour<GlobalState>.Instance.Services.Get<FBService>();

			if (!fbService.LoggedIn) return;

			// Convert.ToInt32 throws on a parent name that is not numeric.
			int levelRep = System.Convert.ToInt32(transform.parent.name);
			FBFriendService fbFriendsService = SingletonBehaviour<GlobalState>.Instance.Services.Get<FBFriendService>();
			System.Collections.Generic.List<FriendData> friendsMaxLevel;

			if (fbFriendsService.FriendsMaxLevels != null && fbFriendsService.FriendsMaxLevels.TryGetValue(levelRep, out friendsMaxLevel))
			{
				var portraitsLimit = portraits.Length;
				// With 5 friends and 3 portraits, only the first 3 friends are shown.
				var friendsToDisplayCount = Math.Min(friendsMaxLevel.Count, portraitsLimit);

				for (int i = 0; i < friendsToDisplayCount; i++)
				{
					var portrait = portraits[i];
					if (friendsMaxLevel[i].Image != null)
					{
						var icon = friendsMaxLevel[i].Image;
						// A friend with no Image still has its portrait activated, keeping
						// whatever sprite it already had.
						portrait.sprite = Sprite.Create(icon, new Rect(0f, 0f, icon.width, icon.height), Vector2.zero);
					}
					portrait.gameObject.SetActive(true);
				}
			}
			GlobalState.EventService.AddEventHandler<FBLogoutEvent>(OnLogOut);
		}

		private void OnDestroy()
		{
			GlobalState.EventService.RemoveEventHandler<FBLogoutEvent>(OnLogOut);
		}

		private void OnLogOut()
		{
			GlobalState.EventService.RemoveEventHandler<FBLogoutEvent>(OnLogOut);
			foreach (var po in portraits)
			{
				po.gameObject.SetActive(false);
			}
		}
	}
}
