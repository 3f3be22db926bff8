/*
 * Counts booster activations within the current level and reports them under names like
 * num_booster_2. The constructor subscribes to BoosterActivatedEvent and clears every count
 * whenever the level tracker signals leaving a level.
 */
namespace Analytics.Data
{
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using Analytics.Events;

	public sealed class BoosterDataSource: AnalyticsDataSource
	{
		private readonly Regex pattern;
		private readonly Dictionary<int, int> boosterCount;
		private readonly DataSourceLevelTracker tracker;
		private readonly List<string> boosterList;

		public BoosterDataSource()
		{
			pattern = new Regex("^num_booster_(\\d+)$");
            boosterCount = new Dictionary<int, int>();
			tracker = new DataSourceLevelTracker();
			boosterList = new List<string> {"rainbows", "aimline", "extended_queue", "umbrella"};

		    tracker.OnLeaveLevel += boosterCount.Clear;
			tracker.CheckScene();

		    GlobalState.EventService.Persistent.AddEventHandler<BoosterActivatedEvent>(OnBoosterActivated);
		}

		public bool Provides(string name)
		{
			return pattern.IsMatch(name);
		}

		public object GetValue(string name, GameEvent gameEvent)
		{
			Match matchData = pattern.Match(name);
			// The number in the name is one-based while counts are keyed by index in boosterList,
			// so num_booster_2 reads index 1, aimline. A booster not used in this level gives 0.
			var boosterNumber = int.Parse(matchData.Groups[1].Value) - 1;
			return !boosterCount.ContainsKey(boosterNumber) ? 0 : boosterCount[boosterNumber];
		}

		private void OnBoosterActivated(BoosterActivatedEvent gameEvent)
		{
			// A name not in boosterList has index -1 and is counted under that key. Each event
			// adds exactly one, whatever count it carries.
			var boosterNumber = boosterList.IndexOf(gameEvent.name);
			if (!boosterCount.ContainsKey(boosterNumber))
			{
				boosterCount.Add(boosterNumber, 0);
			}

			boosterCount[boosterNumber]++;
		}
	}
}
