/*
 * Requests a transition to sceneName, from Start only when loadOnAwake is set, otherwise whenever
 * a caller invokes Initialize.
 */
using UnityEngine;

namespace Loading
{
    public class SceneLoader : SceneLoadNotifier
    {
        protected override void Start()
        {
            if (loadOnAwake)
                base.Start();
        }
        [SerializeField] protected string sceneName;
        [SerializeField] private bool loadOnAwake;

        protected override void Initialize()
        {
            // Subscribing first lets a start event raised during the request reach its handlers.
            base.Initialize();
            GlobalState.SceneService.TransitionToScene(sceneName, startImmediately);
        }
    }
}
