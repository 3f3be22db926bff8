/*
 * Holds body text, an optional button label key and an optional header sprite for GenericPopup.
 */
using UI.Popup;
using UnityEngine;


namespace UI.Popup
{
	public class GenericPopupConfig : PopupConfig
	{
		public string				mainText;
		public string				affirmativeButtonKey;
		public Sprite				headerImageSprite;
	}
}
