/*
 * Relays the global scene service's start, ready and finish events to inspector-set UnityEvents.
 * Each handler unsubscribes itself before invoking, so each event fires at most once per
 * Initialize.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Loading
{
    public class SceneLoadNotifier : MonoBehaviour
    {
        protected UnityEvent OnReady
        {
            get { return onReady; }
        }

        [SerializeField] protected bool startImmediately;

        [SerializeField] private UnityEvent onStartLoading;
        [SerializeField] private UnityEvent onReady;
        [SerializeField] private UnityEvent onComplete;

        protected virtual void Start()
        {
            Initialize();  
        }

        protected virtual void Initialize()
        {
            Service.SceneService sceneService = GlobalState.SceneService;

            sceneService.OnStartLoading += OnStartLoadingScene;
            // With startImmediately set, the ready event is never subscribed here, so onReady
            // fires only if a subclass invokes it through OnReady.
            if (!startImmediately)
                sceneService.OnSceneReady += OnSceneReady;
            sceneService.OnFinishedLoading += OnFinishLoadingScene;
        }

        protected void OnSceneReady()
        {
            GlobalState.SceneService.OnSceneReady -= OnSceneReady;
            onReady.Invoke();
        }

        private void OnStartLoadingScene()
        {
            GlobalState.SceneService.OnStartLoading -= OnStartLoadingScene;
            onStartLoading.Invoke();
        }

        private void OnFinishLoadingScene()
        {
            GlobalState.SceneService.OnFinishedLoading -= OnFinishLoadingScene;
            onComplete.Invoke();
        }
    }
}
