/*
 * Initialize gathers the current puzzle's bubbles that have a RescueTarget modifier, sets the
 * target count (copied to the level state) and subscribes to BubbleClearedEvent. Each clear of a
 * listed bubble removes it, raises CurrentValue, sends GoalIncrementEvent and notifies listeners.
 * The last one unsubscribes and completes the goal.
 */
using System.Collections.Generic;
using System.Linq;
using Model;

namespace Goal
{
    /// <summary>
    /// Rescue every target on the board: a bubble holding one (a RescueTarget modifier) that pops
    /// or falls frees it. CurrentValue counts those freed; all freed completes the goal.
    /// </summary>
    public class RescueTargetGoal : LevelGoal
    {
        /// <summary>
        /// Bubbles not yet freed. A freed one leaves the list, so a second clear of the same model
        /// counts nothing.
        /// </summary>
        private readonly List<BubbleData> targets = new List<BubbleData>();

        public override GoalType Type
        {
            get { return GoalType.RescueBabies; }
        }

        protected override string SlideoutPath
        {
            get { return "ObjectiveSlideout"; }
        }

        public override void Initialize(LevelData levelData)
        {
            base.Initialize(levelData);
            // Emptied first, so calling Initialize again counts only this puzzle's targets.
            this.targets.Clear();
            // Only the puzzle at LevelLoader.currentLevelLoaded is scanned.
            this.targets.AddRange(levelData.Puzzles[LevelLoader.currentLevelLoaded].Bubbles.Where(this.HasTarget));
            this.TargetValue = this.targets.Count;
            this.CurrentValue = 0;
            Level.levelState.TotalInitialBirds = this.TargetValue;
            GlobalState.EventService.AddEventHandler<BubbleClearedEvent>(this.OnBubbleCleared);
        }

        protected virtual bool HasTarget(BubbleData bubble)
        {
            // A bubble whose modifiers are null holds no target.
            return bubble.modifiers != null && bubble.modifiers.Any(m => m.type == BubbleModifierType.RescueTarget);
        }

        private void OnBubbleCleared(BubbleClearedEvent gameEvent)
        {
            // Matched by model reference; a clear of any other bubble returns here.
            BubbleData target = this.targets.FirstOrDefault(t => t.model == gameEvent.Model);
            if (target == null || this.Complete)
            {
                return;
            }
            this.targets.Remove(target);
            this.CurrentValue++;
            GlobalState.EventService.Dispatch(new GoalIncrementEvent(this, gameEvent.Model, 0));
            this.NotifyListeners();
            // Example: with 3 targets, the third freed makes 3 >= 3.
            if (this.CurrentValue >= this.TargetValue)
            {
                GlobalState.EventService.RemoveEventHandler<BubbleClearedEvent>(this.OnBubbleCleared);
                this.CompleteGoal();
            }
        }
    }
}
