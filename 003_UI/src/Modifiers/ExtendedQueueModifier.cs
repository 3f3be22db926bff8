/*
 * On creation it dispatches an ExtendQueueEvent. Its data string can also extend the queue
 * directly through the scene's QueueExtender.
 */
using Model;
namespace Modifiers
{
	[LevelModifier(LevelModifierType.ExtendedQueue)]
	public sealed class ExtendedQueueModifier : LevelModifier
	{
		private string mData;

		private readonly QueueExtender queueExtender;

		public ExtendedQueueModifier()
		{
			queueExtender = UnityEngine.Object.FindObjectOfType<QueueExtender>();
			GlobalState.EventService.Dispatch(new ExtendQueueEvent());
		}

		public void SetData(string data)
		{
			mData = data;
			// Only the exact value "inGame" extends the queue, and not during a daily challenge.
			// Any other value is just stored.
			if (mData == "inGame" && !GlobalState.DailyChallengeService.IsPlayingDailyChallenge)
			{
				queueExtender.ExtendQueue();
			}
		}
	}
}
