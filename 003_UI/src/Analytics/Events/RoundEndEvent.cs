/*
 * Carries a round's result and score, plus a level number that defaults to -1 when omitted.
 */
namespace Analytics.Events
{
	public class RoundEndEvent : GameEvent
	{
		public LevelResult Result { get; private set; }

		public int Score { get; private set; }

		public int Level { get; private set; }

		public RoundEndEvent(LevelResult result, int score, int level = -1)
		{
			Result = result;
			Score = score;
			Level = level;
		}
	}
}
