/// <summary>
/// Payload-free event; AppRater answers it by checking whether to show its rating popup.
/// </summary>
public class CheckAppRaterEvent : GameEvent {
    
}
