/*
 * Carries the coin cost, bubble color and tutorial flag read by FillPowerPopup.
 */
using UnityEngine;

namespace UI.Popup
{
	[DefaultPopupTypeAttribute(PopupType.FillPower)]
	public class FillPowerPopupConfig : PopupConfig
	{
		public int cost;
		public BubbleColor color;
		public bool fromTutorial;
	}
}
