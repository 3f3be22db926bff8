/*
 * Fills a popup's banner and body with raw text from a GenericPopupConfig, and can also override
 * the affirmative button label and show a header image.
 */
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup
{
	public class GenericPopup : Popup
	{
		[SerializeField] private Text						bannerText;
		[SerializeField] private Text						mainText;
		[SerializeField] private Localization.LocalizedText	affirmativeButtonText;
		[SerializeField] private Image						headerImage;

		public override void Setup(PopupConfig genericConfig)
		{
			base.Setup(genericConfig);
			GenericPopupConfig config = genericConfig as GenericPopupConfig;

			bannerText.text = config.title;
			mainText.text = config.mainText;

			// A null key leaves the button label from the prefab unchanged.
			if ( config.affirmativeButtonKey != null )
				affirmativeButtonText.SetLocalizedText( config.affirmativeButtonKey );

			// The header image is only ever enabled here, so with no sprite it keeps its prefab
			// state.
			if ( config.headerImageSprite != null )
			{
				headerImage.enabled = true;
				headerImage.sprite = config.headerImageSprite;
			}
		}
	}
}
