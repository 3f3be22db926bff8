using Service;
using UI.Popup;

namespace UI.Popup
{
	/// <summary>
	/// Consent popup that confirms and closes through the shared close-tween path.
	/// </summary>
	public class GDPRPopup : Popup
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
