// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent without arguments.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        /// <summary>
        /// Only runtime listeners run; persistent calls do not exist.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction call in Calls())
            {
                call();
            }
        }
    }
}
