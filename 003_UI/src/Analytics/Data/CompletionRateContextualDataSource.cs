/*
 * Supplies comp_rate as a percentage, for task progress events only; task started events have no
 * relay and yield null. Quests, collections and live events divide progress by target, while PVP
 * reports elapsed event time.
 */
namespace Analytics.Data
{
	using System.Linq;
	using Analytics.Events;
	using UnityEngine;
	using Util;

	public sealed class CompletionRateContextualDataSource : BaseTaskContextualDataSource
	{
		private const string COMPLETION_RATE = "comp_rate";

		[DataProvider(COMPLETION_RATE)]
		protected override object GetData(GameEvent gameEvent)
		{
			return GetDataForEventType(gameEvent);
		}

		[ContextualDataRelay(COMPLETION_RATE, typeof(TaskProgressEvent))]
		protected override object GetTaskData(BaseTaskEvent gameEvent)
		{
			return base.GetTaskData(gameEvent);
		}

		protected override object GetQuestData(BaseTaskEvent gameEvent)
		{
			Questing.Quest quest = GlobalState.QuestService.Quests[gameEvent.rating];
			return GetCompletionRate(quest.Progress, quest.Target);
		}

		protected override object GetCollectionSetData(BaseTaskEvent gameEvent)
		{
			Service.CollectablesService collectables = GlobalState.Collectables;
			Collectables.SetInfo setInfo = collectables.GetSetInfo(gameEvent.TaskID);
			int total = setInfo.Items.Sum(item => item.TargetQuantity);
			// Each item's progress is capped at its target, so an overfilled item cannot make up
			// for another. Items at 5 of 3 and 0 of 2 give 3 of 5, which is 60.
			int progress = setInfo.Items.Sum(item => System.Math.Min(item.CurrentQuantity, item.TargetQuantity));
			return GetCompletionRate(progress, total);
		}

		protected override object GetCollectionItemData(BaseTaskEvent gameEvent)
		{
			Collectables.ItemInfo item = GlobalState.Collectables.GetItemInfo(gameEvent.TaskID);
			return GetCompletionRate(System.Math.Min(item.CurrentQuantity, item.TargetQuantity), item.TargetQuantity);
		}

		protected override object GetPVPData(BaseTaskEvent gameEvent)
		{
			PVP.Event pvpEvent = GlobalState.PVPService.Event;
			// Until the final reward is claimed, elapsed time scales to at most 99, so 100 appears
			// only after the claim. Halfway through an unclaimed event gives 0.5 × 99 = 49.5.
			float modifier = !GlobalState.User.pvp.claimedFinalReward ? 99f : 100f;
			// The share of the event's time that has passed since it started.
			float eventProgress = (float)(DateTimeUtil.GetUnixTimeInMilliseconds() - pvpEvent.startTime) / (pvpEvent.endTime - pvpEvent.startTime) * modifier;
            return Mathf.Min(100f, Mathf.Max(0f, eventProgress));
		}

		protected override object GetLiveEventData(BaseTaskEvent gameEvent)
		{
			LiveEvents.LiveEvent liveEvent = GetLiveEvent(gameEvent.TaskID);
			int progress = liveEvent.Progress;
			int total = liveEvent.GetCurrentThreshold().amount;
			// Side content measures progress against the number of thresholds rather than the
			// current threshold's amount.
			if (liveEvent.Definition.type == Questing.QuestType.SideContent)
			{
                total = liveEvent.Thresholds.Count;
			}
			return GetCompletionRate(progress, total);
		}

		private static double GetCompletionRate(int progress, int total)
		{
			// Rounding to four places before multiplying keeps two decimals of percent: 1 of 3
			// gives 0.3333, about 33.33. A total of zero yields infinity or NaN, not an exception.
			return System.Math.Round((double)progress / total, 4) * 100;
		}
	}
}
