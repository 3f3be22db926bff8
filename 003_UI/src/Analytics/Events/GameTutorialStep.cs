/*
 * Event type with no fields; it carries no step data of its own.
 */
namespace Analytics.Events
{
	public sealed class GameTutorialStep : GameEvent
	{
	}
}
