/*
 * Shows each string of a list in turn on a Text element, switching every cycleTime seconds from a
 * coroutine that Play starts and Stop cancels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UnityCore.Util.UI
{
    public class CyclingText : MonoBehaviour
    {
        [SerializeField]
        private List<string> strings;

        [SerializeField]
        private float cycleTime;

        [SerializeField]
        private Text textElement;

        [SerializeField]
        private bool playOnAwake;

        /// <summary>
        /// Kept across Stop, so a later Play resumes with the next string rather than the first.
        /// </summary>
        private int index;

        private Coroutine activeCoroutine;

        public void Play()
        {
            // This check stops a second coroutine from starting, so repeated Play calls change
            // nothing.
            if (activeCoroutine == null)
            {
                activeCoroutine = StartCoroutine(PlayRoutine());
            }
        }

        public void Stop()
        {
            if (activeCoroutine != null)
            {
                StopCoroutine(activeCoroutine);
                activeCoroutine = null;
            }
        }

        void OnDisable()
        {
            // Unity ends coroutines when the object is deactivated (not when only this component is
            // disabled), so the handle is then no longer live.
            if (!gameObject.activeInHierarchy)
            {
                activeCoroutine = null;
            }
        }

        void Awake()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        IEnumerator PlayRoutine()
        {
            while (true)
            {
                textElement.text = strings[index];
                
                // Wraps around, so with three strings the order is 0, 1, 2, 0; the list needs at
                // least one string.
                index = (index + 1) % strings.Count;

                yield return new WaitForSeconds(cycleTime);
            }
        }
    }
}
