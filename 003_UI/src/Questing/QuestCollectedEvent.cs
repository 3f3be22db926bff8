/*
 * Empty event type, declared for dispatch when a quest is collected.
 */
namespace Questing
{

public class QuestCollectedEvent : GameEvent
{
}
}
