namespace WinStreak.Event {
	/// <summary>
	/// Event with no data, sent by the StartRoseShower animator behaviour.
	/// </summary>
	public sealed class StartRoseShowerEvent : GameEvent { }
}
