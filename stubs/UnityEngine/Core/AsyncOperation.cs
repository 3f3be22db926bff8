// Stand-in for the Unity engine: UnityEngine.AsyncOperation.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> completedHandlers;

        public bool isDone { get; private set; }

        public float progress { get; protected internal set; }

        /// <summary>
        /// SetDone does not read this flag, so the operation finishes whatever its value; in Unity,
        /// false holds a scene load at progress 0.9, not done, until it is set true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                completedHandlers += value;
                if (isDone)
                {
                    value(this);
                }
            }
            remove { completedHandlers -= value; }
        }

        /// <summary>Marks the operation done and raises completed (called by the loaders).</summary>
        protected internal void SetDone()
        {
            if (isDone)
            {
                return;
            }
            isDone = true;
            progress = 1f;
            if (completedHandlers != null)
            {
                completedHandlers(this);
            }
        }
    }
}
