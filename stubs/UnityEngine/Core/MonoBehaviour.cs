// Stand-in for the Unity engine: UnityEngine.MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Player.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Player.StopCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            Player.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Player.Invoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Player.Invoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            Player.CancelInvoke(this, methodName);
        }

        /// <summary>
        /// Writes straight to standard output here, unlike Unity, where print goes through
        /// Debug.Log like any other log message.
        /// </summary>
        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }
}
