/*
 * Base for level goals: subclasses track CurrentValue against TargetValue and call CompleteGoal,
 * while Initialize may load a slideout prefab that is shown after the level intro finishes.
 */
using Model;
using System;
using UnityEngine;

namespace Goal
{
    /// <summary>
    /// An abstract class that can be inherited from
    /// to create more specific goal types.
    /// </summary>
    public abstract class LevelGoal : Observable
    {
        public abstract GoalType Type { get; }
        protected abstract string SlideoutPath { get; }

        public int CurrentValue { get; protected set; }
        public int TargetValue { get; protected set; }
        public int Score { get; protected set; }
        public bool Complete { get; private set; }
        
        public virtual int DisplayValue
        {
            get
            {
                return CurrentValue;
            }
        }

        public virtual void Initialize(LevelData levelData)
        {
            if (GlobalState.DailyChallengeService.ShouldShowSlideout())
            {
                // The load is asynchronous; OnSlideoutLoaded runs as its callback.
                GlobalState.AssetService.LoadAssetAsync<GameObject>(SlideoutPath, OnSlideoutLoaded);
            }
        }

        protected void CompleteGoal()
        {
            // Set before dispatching so GoalCompleteEvent handlers already see the goal as
            // complete.
            Complete = true;
            GlobalState.EventService.Dispatch(new GoalCompleteEvent(this));
        }

        protected void OnSlideoutLoaded(GameObject prefab)
        {
            var eventService = GlobalState.EventService;
            // Declared as null first so the lambda can refer to itself when removing its own
            // handler.
            Action onLevelIntroComplete = null;
            onLevelIntroComplete = () =>
            {
                // Unsubscribing first means the slideout shows only for the first
                // LevelIntroCompleteEvent after the prefab loads.
                eventService.RemoveEventHandler<LevelIntroCompleteEvent>(onLevelIntroComplete);
                eventService.Dispatch(new Slideout.ShowSlideoutEvent(prefab));
            };
            eventService.AddEventHandler<LevelIntroCompleteEvent>(onLevelIntroComplete);
        }
    }
}
