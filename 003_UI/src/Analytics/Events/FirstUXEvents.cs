/*
 * Holds two events: a round start carrying its level number, and a level-up marker with no fields.
 */
namespace Analytics.Events
{
	public sealed class RoundStartEvent : GameEvent
	{
		public int LevelNumber { get; private set; }

		public RoundStartEvent(int levelNumber)
		{
			LevelNumber = levelNumber;
		}
	}
	public sealed class LevelUpEvent : GameEvent {}
}
