/*
 * Marker event with no fields; handlers react to its type alone.
 */
namespace Analytics.Events
{
	public sealed class GameTutorialSkip : GameEvent
	{
	}
}
