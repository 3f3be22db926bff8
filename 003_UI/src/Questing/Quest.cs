/*
 * Tracks one quest at one rating. Its progress, chest rating and collected flag live in the user's
 * quest state, keyed by rating. The constructor builds a goal from the definition. For an
 * unfinished quest it listens for level completion and level loading. After a won level, once the
 * scene finishes loading, the goal's progress is added to the quest and capped at Target. Collect
 * rolls rewards and sends analytics as a free chest at the quest's own rating, or as a paid chest
 * at any other rating.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Analytics.Events;
using Chests;
using Collectables;
using FTUE;
using Questing.Goals;
using Questing.Restrictions;
using State;
using Service;

namespace Questing
{

[Serializable]
public class Quest
{
	/// <summary>
	/// Tiers count from 1 while Difficulty is a zero-based list, so CurrentTier 1 reads
	/// Difficulty[0].
	/// </summary>
	private const int INDEX_OFFSET = 1;
	private const string LEVEL_RESTRICTION = "level";

	private QuestGoal goal;
	private QuestDefinition definition;
	/// <summary>
	/// Set by the Progress setter and cleared by the HasProgressed getter.
	/// </summary>
	private bool hasProgressed;
	private struct RewardData {
		public readonly string id;
		public readonly int quantity;
		public RewardData ( string id, int quantity ) {
			this.id = id;
			this.quantity = quantity;
		}
	}

	public Quest ( QuestDefinition definition, QuestRatingType ratingType )
	{
		this.definition = definition;
		// RatingType is set before the goal because Target, read by goal.Initialize, depends on
		// it.
		this.RatingType = ratingType;
		goal = QuestGoalFactory.CreateQuestGoal ( definition.Type );
		goal.Initialize ( definition.Restrictions, Target );

		CreateTaskID ();
		SetupTutorialDispatch ();

		// A quest that is already complete gets no level handlers.
		if ( !Complete ) {
			var eventService = GlobalState.EventService;
			eventService.Persistent.AddEventHandler<LevelCompleteEvent> ( OnLevelComplete );
			eventService.Persistent.AddEventHandler<LevelLoadedEvent> ( OnLevelLoaded );
		}
	}

	// Properties

	public string ID {
		get { return definition.id; }
	}

	public long StartDate {
		get { return QuestProgress.startedAt; }
	}

	public QuestRatingType RatingType { get; private set; }

	public QuestRatingType ChestRating {
		get { return QuestProgress.chestRating; }
	}

	public bool Complete {
		get { return Progress >= Target; }
	}

	public QuestType Type {
		get { return definition.type; }
	}

	public long TargetLevel {
		get {
			// For Win quests with a level restriction, Target is read as a level number: Target 12
			// with maxLevel 20 gives 12, while Target 25 gives 20.
			if ( Type == QuestType.Win && definition.Restrictions.Contains ( LEVEL_RESTRICTION ) && Target < GlobalState.User.maxLevel ) {
				return Target;
			} else {
				return GlobalState.User.maxLevel;
			}
		}
	}

	public int Progress {
		get { return ( int ) QuestProgress.progress; }
		set {
			// Writes are ignored once the quest is complete or when secondsTilReset is 0. With
			// Target 5 and Progress 3, setting 9 stores 5 and marks progress.
			if ( !Complete && GlobalState.User.quests.secondsTilReset != 0 ) {
				hasProgressed |= ( value > Progress );
				QuestProgress.progress = Math.Min ( value, Target );
			}
		}
	}

	public bool HasProgressed {
		// Read-once flag: the first read after an increase returns true, and later reads return
		// false.
		get {
			var result = hasProgressed;
			hasProgressed = false;
			return result;
		}
	}

	public bool Collected {
		get { return QuestProgress.collected; }
		private set { QuestProgress.collected = value; }
	}

	public int Target { get { return definition.Difficulty [ GlobalState.QuestService.CurrentTier - INDEX_OFFSET ] [ RatingType ]; } }

	public string TaskID { get; private set; }

	private QuestProgress QuestProgress {
		// Every Quest with the same rating reads and writes the same progress record.
		get { return GlobalState.User.quests [ RatingType ]; }
	}

	// Static

	public static string GetBundleID ( QuestRatingType rating ) {
		// Uses the first letter of the lowercased rating name and the current tier, like
		// "chest.x.3".
		return string.Format ( "chest.{0}.{1}", rating.ToString ().ToLower () [ 0 ], GlobalState.QuestService.CurrentTier );
	}

	// Public Methods

	public override string ToString()
	{
		var translator = GlobalState.TranslationService;
		var restrictionFactory = GlobalState.QuestService.RestrictionFactory;
		var descTranslation = GetTranslation ( translator, definition.TranslationKey );
		// Placeholder {0} is Target, and later placeholders are restriction translations in order.
		// Restrictions without a translation key are skipped, so they take no slot.
		var args = new List<string>() { Target.ToString() };

		args.AddRange(definition.Restrictions
			.Select(key => restrictionFactory.GetDefinitionByType(key))
			.Where(d => !string.IsNullOrEmpty(d.TranslationKey))
			.Select(r => GetTranslation(translator, r.TranslationKey))
		);

		return string.Format ( descTranslation, args.ToArray() );
	}

	public List<ChestReward> Collect ( QuestRatingType collectRating )
	{
		var rewards = new List<ChestReward> ();
		if ( Complete && !Collected ) {
			// Marked collected before rolling, so a repeat call returns an empty list.
			Collected = true;

			rewards = GlobalState.QuestService.RollReward ( collectRating );
			rewards.ForEach ( reward => reward.Collect () );

			// Collecting at the quest's own rating counts as a free chest, and any other rating as
			// a paid upgrade.
			if ( collectRating == RatingType ) {
				DispatchChestAnalytics ( rewards, collectRating );
			} else {
				DispatchPaidChestAnalytics ( rewards, collectRating );
			}
		}
		return rewards;
	}

	public List<ChestReward> Collect() {
		return Collect ( RatingType );
	}
		
	public void Reset()
	{
		RemoveHandlers ();
		var wasComplete = Complete;
		QuestProgress.ResetToDefaults ();
		// Completeness is checked before the progress reset, so the tutorial handler registered
		// for a completed quest is removed.
		if ( wasComplete ) {
			GlobalState.EventService.RemoveEventHandler<AvatarDoneMovingEvent> ( DispatchTutorialEvent );
		}
	}

	public void DisplayViewStartAnalytic()
	{
		if (!QuestProgress.sentStart)
		{
			GlobalState.EventService.Dispatch(new TaskStartedEvent(QuestProgress.questID, TaskType.Quest, QuestProgress.chestRating));
			QuestProgress.sentStart = true;
		}
	}

	// Private Methods

	private void OnLevelLoaded()
	{
		// Runs once per registration; OnLevelComplete registers it again after each level.
		GlobalState.EventService.RemoveEventHandler<LevelLoadedEvent>( OnLevelLoaded );

		if ( Complete ) {
			RemoveHandlers ();
		} else {
			// A new level starts the goal's count over.
			goal.Restart ();
		}
	}

	private void RemoveHandlers()
	{
		var eventService = GlobalState.EventService;
		eventService.RemoveEventHandler<LevelCompleteEvent>( OnLevelComplete );
		eventService.RemoveEventHandler<LevelLoadedEvent>( OnLevelLoaded );
	}

	private void OnLevelComplete( LevelCompleteEvent gameEvent )
	{
		GlobalState.EventService.Persistent.AddEventHandler<LevelLoadedEvent>( OnLevelLoaded );

		if ( gameEvent.Won ) {
			// Progress is applied only after the next scene finishes loading, and UpdateProgress
			// unsubscribes itself.
			GlobalState.SceneService.OnFinishedLoading += UpdateProgress;
		}
	}

	private void UpdateProgress()
	{
		GlobalState.SceneService.OnFinishedLoading -= UpdateProgress;
		// The setter caps the sum at Target.
		Progress += goal.Progress;
		if ( goal.Progress > 0 ) {
			GlobalState.EventService.Dispatch ( new TaskProgressEvent ( TaskID, TaskType.Quest, RatingType ) );
		}
		// Re-checked here so a quest that has just completed registers the tutorial handler.
		SetupTutorialDispatch ();
	}

	private void SetupTutorialDispatch() {
		if ( !GlobalState.User.quests.tutorialComplete && Complete ) {
			GlobalState.EventService.Persistent.AddEventHandler<AvatarDoneMovingEvent> ( DispatchTutorialEvent );
		}
	}

	private void DispatchTutorialEvent() {
		DisplayViewStartAnalytic ();
		GlobalState.EventService.Dispatch ( new TutorialProgressEvent ( TutorialTrigger.QuestComplete, GlobalState.User.maxLevel, ID ) );
	}

	private void CreateTaskID () {
		// Same pattern as the bundle ID, prefixed with the quest id, for example "id_x_3".
		TaskID = string.Format ( "{0}_{1}_{2}", definition.id, RatingType.ToString ().ToLower () [ 0 ], GlobalState.QuestService.CurrentTier );
	}

	private string GetTranslation( TranslationService translator, string key ) {
		return translator.GetTranslationForKey( key );
	}

	private void DispatchChestAnalytics ( List<ChestReward> rewards, QuestRatingType collectRating ) {
		var bundleID = GetBundleID ( collectRating );
		var data = GatherRewardData ( rewards );
		foreach ( var datum in data ) {
			DispatchFinalChestAnalytics ( datum.id, datum.quantity, bundleID, TaskID );
		}
	}

	private static void DispatchFinalChestAnalytics ( string itemID, int quantity, string bundleID, string taskID ) {
		GlobalState.EventService.Dispatch ( new BonusReceivedEvent ( string.Format ( "chest_{0}", itemID ), quantity, bundleID, taskID ) );
	}

	private void DispatchPaidChestAnalytics ( List<ChestReward> rewards, QuestRatingType collectRating ) {
		var diff = collectRating - RatingType;
		// The enum difference counts rating steps, each priced at the configured upgrade cost.
		int totalCost = Util.SingletonBehaviour<GlobalState>.Instance.Config.quests.upgradeCost * diff;
		List<RewardData> data = GatherRewardData ( rewards );
		int numItems = data.Where ( x => x.id != "coins" ).ToList().Count();
		// Cost is split evenly over the non-coin items. With no such items, costPer equals
		// totalCost.
		int costPer = totalCost / (numItems == 0 ? 1 : numItems);
		string bundleID = GetBundleID ( collectRating );
		foreach ( var datum in data ) {
			// The last non-coin item takes the remainder. With totalCost 10 and 3 items, costPer
			// is 3, and the items cost 3, 3 and 4.
			int cost = totalCost >= 2 * costPer ? costPer :  totalCost;
			if ( datum.id == "coins" ) {
				// Coins carry no share of the cost and are reported through the free chest path.
				var coins = new ChestReward (null, datum.quantity, datum.id);
				DispatchChestAnalytics ( new List<ChestReward> { coins }, collectRating );
			} else {
				DispatchFinalPaidChestAnalytics ( datum.id, datum.quantity, cost, bundleID, TaskID );
				totalCost -= costPer;
			}
		}
	}

	private static void DispatchFinalPaidChestAnalytics ( string itemID, int quantity, int cost, string bundleID, string taskID ) {
		GlobalState.EventService.Dispatch ( new GameItemBuyEvent ( string.Format ( "coins_chest_{0}", itemID ), "coins", cost, quantity, GameItemBuyEvent.NO_LEVEL_INCLUDED, bundleID, taskID ) );
	}

	private static List<RewardData> GatherRewardData ( List<ChestReward> rewards ) {
		var rewardData = new List<RewardData> ();
		foreach ( var reward in rewards ) {
			// The exact type check means only CollectionChestReward itself is expanded, into one
			// entry per collection key with its looked-up item ID.
			if ( reward.GetType () == typeof ( CollectionChestReward ) ) {
				var collectionRewards = ( reward as CollectionChestReward).CollectionRewards;
				foreach ( var collection in collectionRewards ) {
					var item = GlobalState.Collectables.GetItemInfo ( collection.Key );
					rewardData.Add ( new RewardData ( item.ID, collection.Value ) );
				}
			} else {
				rewardData.Add ( new RewardData ( reward.ItemID, reward.Quantity ) );
			}
		}
		return rewardData;
	}
}
}
