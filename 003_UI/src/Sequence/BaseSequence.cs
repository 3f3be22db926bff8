using UnityEngine;

namespace Sequence
{
    /// <summary>
    /// A sequence the scene plays with some parameters (e.g. the end of a level with its state).
    /// </summary>
    public abstract class BaseSequence<T> : MonoBehaviour
    {
        protected T Parameters { get; private set; }

        public virtual void Begin(T parameters)
        {
            this.Parameters = parameters;
        }

        /// <summary>
        /// Goes back to the scene the level was entered from (the map).
        /// </summary>
        protected virtual void TransitionToReturnScene()
        {
            Service.SceneService scenes = GlobalState.SceneService;
            scenes.TransitionToScene(string.IsNullOrEmpty(scenes.ReturnScene) ? "Scenes/Map" : scenes.ReturnScene);
        }
    }
}
