/// <summary>
/// Payload-free event dispatched by EnableIntroButtons once the splash buttons are enabled.
/// </summary>
public class EnableSplashButtonsEvent : GameEvent  {}
