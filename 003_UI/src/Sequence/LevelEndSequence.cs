/*
 * Shared base for level-end sequences. Begin stores the final bubble count before the base
 * sequence starts. A rope-mode goal switches the popup to the rope variant. ReturnToMap dispatches
 * BackToMapEvent after the next scene finishes loading.
 */
using UnityEngine;
using UI.Popup;

namespace Sequence {
    public abstract class LevelEndSequence : BaseSequence<LevelState> {
        [SerializeField]
        protected Animator animator;
        [SerializeField]
        protected PopupType ropePopupType;
        [SerializeField]
        protected PopupType popupType = PopupType.LoseLevel;

        public override void Begin(LevelState parameters) {
            parameters.RecordFinalBubbleCount();
            base.Begin(parameters);
        }

        protected virtual void Start() {
            GlobalState.EventService.AddEventHandler<GoalCreatedEvent>(OnGoalCreated);
        }

        private void OnDestroy() {
            GlobalState.EventService.RemoveEventHandler<GoalCreatedEvent>(OnGoalCreated);
        }

        private void OnGoalCreated(GoalCreatedEvent gameEvent)
        {
            if (gameEvent.Goal.Type == Goal.GoalType.RopeMode) {
                popupType = ropePopupType;
                // Only the first rope-mode goal matters, so the handler detaches itself; OnDestroy
                // still removes it if none ever arrives.
                GlobalState.EventService.RemoveEventHandler<GoalCreatedEvent>(OnGoalCreated);
            }
        }

        protected void ReturnToMap() {
            // The handler is attached before the transition starts so it is in place for that
            // load, and it removes itself so it fires once.
            GlobalState.SceneService.OnFinishedLoading += OnSceneFinishedLoading;
            TransitionToReturnScene();
        }

        private void OnSceneFinishedLoading() {
            GlobalState.SceneService.OnFinishedLoading -= OnSceneFinishedLoading;
            GlobalState.EventService.Dispatch(new BackToMapEvent());
        }
    }
}
