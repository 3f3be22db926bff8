/*
 * Supplies result_type. Round ends report their lowercased result, and PVP task progress reports
 * how the player's group was formed, judged by its band ID prefix. Everything else yields null.
 */
namespace Analytics.Data
{
	using Analytics.Events;

	public sealed class ResultTypeContextualDataSource : ContextualDataSource
	{
		private const string KEY = "result_type";

		[DataProvider(KEY)]
		protected override object GetData(GameEvent gameEvent)
		{
			return GetDataForEventType(gameEvent);
		}

		/// <summary>
		/// This fallback returns null, the same result as having no GameEvent entry at all.
		/// </summary>
		[ContextualDataRelay(KEY, typeof(GameEvent))]
		private object MaxLevel(GameEvent gameEvent)
		{
			return null;
		}

		[ContextualDataRelay(KEY, typeof(RoundEndEvent))]
		private object ItemLoadTime(RoundEndEvent gameEvent)
		{
			return gameEvent.Result.ToString().ToLower();
		}

		[ContextualDataRelay(KEY, typeof(TaskProgressEvent))]
		private object ResultType(TaskProgressEvent gameEvent)
		{
			if (gameEvent.taskType == TaskType.PVP)
			{
				// Band IDs starting with pre- give pregen and those starting with out- give
				// outlier; any other band ID keeps onthefly.
				string result = "onthefly";
				if (GlobalState.PVPService.Group.bandId.StartsWith("pre-"))
				{
					result = "pregen";
				}
				else if (GlobalState.PVPService.Group.bandId.StartsWith("out-"))
				{
					result = "outlier";
				}

                return result;
			}
			return null;
		}
	}
}
