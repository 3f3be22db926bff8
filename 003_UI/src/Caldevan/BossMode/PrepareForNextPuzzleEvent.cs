/*
 * A GameEvent subtype with no fields; its type alone is the signal.
 */
namespace Caldevan.BossMode {
	public sealed class PrepareForNextPuzzleEvent : GameEvent {}
}
