/// <summary>
/// Base for popup lifecycle events, carrying the popup as a property set once at construction.
/// </summary>
public class BasePopupEvent : GameEvent {

    public BasePopupEvent(UI.Popup.Popup popup) {
        Popup = popup;
    }

    public UI.Popup.Popup Popup { get; private set; }
	
}
