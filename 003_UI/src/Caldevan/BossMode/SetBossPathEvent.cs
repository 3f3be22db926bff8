/*
 * A GameEvent carrying the NodeTrackPath passed to its constructor.
 */
namespace Caldevan.BossMode {
	using Paths;

	public sealed class SetBossPathEvent : GameEvent {
		public NodeTrackPath path;
		public SetBossPathEvent(NodeTrackPath path) {
			this.path = path;
		}
	}
}
