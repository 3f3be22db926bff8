using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Graph;
using UnityEngine;

namespace Reaction
{
    /// <summary>
    /// Base of the reactions that act on a set of bubbles. A paused reaction is not ready until it
    /// is unpaused; Delay waits before it acts. After acting, bubbles no longer hanging from a root
    /// fall.
    /// </summary>
    public abstract class BubbleReaction : GameReaction
    {
        private bool paused;
        private bool prepared;

        protected BubbleReaction(IEnumerable<Bubble> bubbles)
        {
            this.Bubbles = bubbles.Where(b => b != null).Distinct().ToList();
        }

        public event Action<GameReaction> OnReady;
        public event Action<GameReaction> OnComplete;

        public List<Bubble> Bubbles { get; private set; }

        public float Delay { get; set; }

        public abstract ReactionPriority Priority { get; }

        public bool Paused
        {
            get { return this.paused; }
            set
            {
                this.paused = value;
                if (!value && this.prepared)
                {
                    this.SignalReady();
                }
            }
        }

        public void Prepare()
        {
            this.prepared = true;
            if (!this.paused)
            {
                this.SignalReady();
            }
        }

        public IEnumerator Run()
        {
            if (this.Delay > 0)
            {
                yield return new WaitForSeconds(this.Delay);
            }
            var formerNeighbors = this.Bubbles.SelectMany(b => b.Neighbors).Distinct().ToList();
            this.Act();
            DropDisconnected(formerNeighbors);
            if (this.OnComplete != null)
            {
                this.OnComplete(this);
            }
        }

        protected abstract void Act();

        /// <summary>
        /// Every bubble among the given ones, and all it hangs with, that no longer reaches a root
        /// falls.
        /// </summary>
        public static void DropDisconnected(IEnumerable<Bubble> candidates)
        {
            var finder = new RootFinder();
            foreach (Bubble bubble in candidates.ToList())
            {
                if (!bubble.IsAlive)
                {
                    continue;
                }
                finder.Reset();
                if (!finder.IsConnectedToRoot(bubble))
                {
                    foreach (Bubble loose in finder.Visited.Cast<Bubble>().ToList())
                    {
                        loose.MakeBubbleFall();
                    }
                }
            }
        }

        private void SignalReady()
        {
            Action<GameReaction> ready = this.OnReady;
            this.prepared = false;
            if (ready != null)
            {
                ready(this);
            }
        }
    }
}
