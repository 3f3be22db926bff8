/*
 * An event with no data; listeners react only to its type being dispatched.
 */
namespace UI.Popup.Help.Event 
{
	public sealed class FTUEPopupOutroFinishedEvent : GameEvent
	{
		
	}
}
