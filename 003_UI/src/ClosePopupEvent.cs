/// <summary>
/// Data-free GameEvent; EventsMenuPopup closes itself whenever one is dispatched while it is alive.
/// </summary>
public class ClosePopupEvent : GameEvent
{
}
