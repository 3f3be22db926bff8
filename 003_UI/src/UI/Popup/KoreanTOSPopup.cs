using Service;
using UI.Popup;

namespace UI.Popup
{
	/// <summary>
	/// Terms-of-service popup that confirms and closes through the same path as the consent popup.
	/// </summary>
	public class KoreanTOSPopup : Popup
	{
		/// <summary>
		/// Override this to add custom form submitting logic
		/// Call this.Hide after implementing additional logic
		public override void Affirmative()
		{
			SendClickAnalytics(AFFIRMATIVE_CLICK);
			affirmativeClick = true;
			Hide(OnCloseTweenComplete, false);
		}
	}
}
