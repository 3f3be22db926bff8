/*
 * A popup with no behaviour of its own beyond the base setup.
 */
using UI.Popup;

namespace UI.Popup
{
public class LoadingPopup : Popup
{
	public override void Setup(PopupConfig config)
	{
		base.Setup(config);
	}
}
}
