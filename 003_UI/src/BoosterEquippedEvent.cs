/// <summary>
/// Carries the name of the equipped booster; BaseBooster.Activate dispatches it.
/// </summary>
public class BoosterEquippedEvent : GameEvent {
	public readonly string name;

	public BoosterEquippedEvent(string boosterName) {
		this.name = boosterName;
	}
}
