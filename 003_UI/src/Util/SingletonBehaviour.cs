/*
 * Keeps one persistent instance per subclass: the first to wake survives scene loads, and any
 * later copy destroys its GameObject.
 */
using UnityEngine;

namespace Util
{
    public abstract class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
    {
        public static T Instance { get; private set; }

        /// <summary>
        /// Overrides must call base.Awake so the instance gets registered.
        /// </summary>
        protected virtual void Awake()
        {
            if (Instance == null)
            {
                DontDestroyOnLoad(gameObject);
                Instance = (T)this;
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
