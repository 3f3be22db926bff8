/*
 * Event with no data, signalling that the slide-out queue has emptied.
 */
namespace Slideout
{
	public sealed class SlideoutQueueCompleteEvent : GameEvent
	{
		public SlideoutQueueCompleteEvent ()
		{
		}
	}
}
