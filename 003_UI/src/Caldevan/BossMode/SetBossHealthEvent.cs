/*
 * A GameEvent carrying one integer health value given at construction.
 */
namespace Caldevan.BossMode {
	public sealed class SetBossHealthEvent : GameEvent {
		public int health;
		public SetBossHealthEvent(int health) {
			this.health = health;
		}
	}
}
