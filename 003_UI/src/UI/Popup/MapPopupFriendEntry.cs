/*
 * Extends the base friend entry with a localized label showing the friend's max level.
 */
using Social;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup
{
	public class MapPopupFriendEntry : FriendEntry
	{
		[SerializeField] private Localization.LocalizedText levelText;

		public override void Setup(FriendData friendData)
		{
			base.Setup(friendData);
			levelText.ReformatText(friendData.MaxLevel);
		}
	}
}
