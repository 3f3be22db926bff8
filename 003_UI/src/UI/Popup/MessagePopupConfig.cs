/*
 * Builds the config for a Message popup at Normal priority. Title and mainText must be translation
 * keys, since MessagePopup looks both up.
 */
using System;
using UI.Popup;
using UnityEngine;

namespace UI.Popup
{
	public class MessagePopupConfig : PopupConfig
	{
		/// ******************************
		/// MEMBER VARIABLES
		/// ******************************
		#region Member Variables
		public string mainText;
		#endregion // Member Variables

		public MessagePopupConfig(string title, string mainText)
		{
			this.title = title;
			this.mainText = mainText;
			this.Type = PopupType.Message;
			this.Priority = PopupPriority.Normal;
		}
	}
}
