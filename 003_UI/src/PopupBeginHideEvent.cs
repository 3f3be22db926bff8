/// <summary>
/// Popup lifecycle event carrying the popup via BasePopupEvent, with no fields of its own.
/// </summary>
public class PopupBeginHideEvent : BasePopupEvent {
    public PopupBeginHideEvent(UI.Popup.Popup popup) : base(popup) {}
}
