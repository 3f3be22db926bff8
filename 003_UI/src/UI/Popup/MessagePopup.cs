/*
 * Shows a title and message whose config values are used as localization keys rather than as
 * display text.
 */
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup
{
	/// <summary>
	/// Message popup.
	/// </summary>
	public class MessagePopup : Popup
	{
		/// ******************************
		/// MEMBER VARIABLES
		/// ******************************
		#region Member Variables
		[SerializeField] protected Button						affirmativeButton;
		[SerializeField] protected Localization.LocalizedText	titleText;
		[SerializeField] protected Localization.LocalizedText	mainText;

		#endregion // Member Variables

		/// ******************************
		/// PUBLIC
		/// ******************************
		#region Public

		public override void Setup(PopupConfig genericConfig)
		{
			base.Setup(genericConfig);

			MessagePopupConfig config = genericConfig as MessagePopupConfig;

			// Unlike GenericPopup, both fields go through SetLocalizedText, so the config must
			// carry translation keys.
			titleText.SetLocalizedText(config.title);
			mainText.SetLocalizedText(config.mainText);
		}

		#endregion // Public
	}
}
