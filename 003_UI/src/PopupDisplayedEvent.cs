/// <summary>
/// BasePopupEvent subtype; GameEventResponder maps it to its onPopupDisplayed callback.
/// </summary>
public class PopupDisplayedEvent : BasePopupEvent {
    public PopupDisplayedEvent(UI.Popup.Popup popup) : base(popup) {}
}
