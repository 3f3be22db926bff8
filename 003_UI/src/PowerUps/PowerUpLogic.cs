/*
 * Abstract base for a power-up's charge state. Subclasses supply RemainingBubbles and call
 * DoBubblePop to announce where a bubble popped, and views subscribe to the two events. Setting
 * Progress notifies OnProgressChanged listeners. Max is only a stored value that nothing here
 * compares against.
 */
using System;
using UnityEngine;

namespace PowerUps
{
    public abstract class PowerUpLogic
    {
        public abstract int RemainingBubbles { get; }

        public PowerUpLogic(BubbleType bubbleType)
        {
            this.bubbleType = bubbleType;
        }

        protected BubbleType bubbleType;

        #region Event Handling

        public event System.Action OnProgressChanged;

        public event System.Action<Vector3> OnBubblePopped;

        #endregion

        public float Max { get; set; }

        private float progress;
        public float Progress
        {
            get
            {
                return this.progress;
            }
            set
            {
                this.progress = value;
                if (OnProgressChanged != null)
                {
                    OnProgressChanged();
                }
            }
        }

        /// <summary>
        /// Reset writes the backing field directly, so unlike the Progress setter it raises no
        /// OnProgressChanged notification.
        /// </summary>
        public virtual void Reset()
        {
            this.progress = 0f;
        }

        protected void DoBubblePop(GameObject bubble)
        {
            if (OnBubblePopped != null)
            {
                OnBubblePopped(bubble.transform.position);
            }
        }
    }
}
