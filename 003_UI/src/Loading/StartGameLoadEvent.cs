/*
 * Marks the point where the game starts loading after app initialisation.
 */
namespace Loading
{
    public class StartGameLoadEvent : GameEvent
    {
    }
}
