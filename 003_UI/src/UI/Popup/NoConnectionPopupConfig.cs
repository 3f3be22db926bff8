/*
 * A preset for a high-priority generic popup whose title and body are translated at construction,
 * because GenericPopup shows these strings as given.
 */
using System;

namespace UI.Popup
{
	public class NoConnectionPopupConfig : GenericPopupConfig
	{
		public  NoConnectionPopupConfig()
		{
			title = GlobalState.TranslationService.GetTranslationForKey("popup_connection_title");
			mainText = GlobalState.TranslationService.GetTranslationForKey("popup_connection_text");
			Type = PopupType.Generic;
			Priority = PopupPriority.High;
		}
	}
}
