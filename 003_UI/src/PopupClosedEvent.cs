/// <summary>
/// BasePopupEvent subtype with no extra data, told apart from the other popup events by type only.
/// </summary>
public class PopupClosedEvent : BasePopupEvent {

    public PopupClosedEvent(UI.Popup.Popup popup) : base(popup) {
    }

}
