/*
 * Tracks a connected set of rope bubbles from the moment one is hit, and blocks input and camera
 * panning until their bodies settle. The set is built by a breadth-first walk that subscribes to
 * each rope bubble's pop and disconnect events. Losing a bubble unhooks it and schedules a
 * recompute on the next frame; that recompute splits off bubbles no longer attached to the first
 * survivor into new ActiveRope instances. A ReactionsFinishedEvent stops new settle waits from
 * starting.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Event;
using Graph;
using Registry;
using UnityEngine;
using Util;

namespace Ropes
{
    public class ActiveRope : Blockade
    {
        public BlockadeType BlockadeType
        {
            get
            {
                return BlockadeType.Input | BlockadeType.CameraPan | BlockadeType.LowPerformance;
            }
        }

        public ActiveRope(Bubble bubble)
        {
            // The callback records each rope bubble and returns true only for rope bubbles whose
            // rope is not a stopper. A stopper is still added, but it ends the walk along that
            // path.
            rope = GraphSearch.BreadthFirst(
                bubble, new Dictionary<Bubble, Rope>(), GetAttachedRopes, false);

            GlobalState.EventService.AddEventHandler<ReactionsFinishedEvent>(Deactivate);

            GameConfig.RopeConfig config = GlobalState.Instance.Config.rope;

            threshold = config.SettlingVelocityThreshold;

            guaranteedFrames = config.SettlingGuaranteedFrames;

            QueueRope();
        }

        public bool InRope(Bubble bubble)
        {
            return this.rope.ContainsKey(bubble);
        }

        public void DiscardFromRope(Bubble bubble)
        {
            RemoveFromRope(bubble);

            this.rope.Remove(bubble);

            // Only one recompute is pending at a time. Further discards before it runs reuse it,
            // so pops in the same frame are handled together.
            recomputeCoroutine = (recomputeCoroutine == null)
                ? GlobalState.Instance.RunCoroutine(Recompute())
                : recomputeCoroutine;
        }

        void RemoveFromRope(Bubble bubble)
        {
            bubble.OnPopped -= DiscardFromRope;

            bubble.OnDisconnected -= DiscardFromRope;

            // The bubble must still be a key here, because the indexer throws for a missing key.
            // For that reason DiscardFromRope calls this before removing the entry.
            Rope rope = this.rope[bubble];

            if (rope != null)
            {
                rope.active = null;

                rope.DeactivateOverlay();

                RopeMatcher matcher = rope.gameObject.GetComponent<RopeMatcher>();

                if (matcher != null)
                {
                    matcher.Destroy();
                }

                QueueRope();
            }
        }

        void Deactivate()
        {
            GlobalState.EventService.RemoveEventHandler<ReactionsFinishedEvent>(Deactivate);

            // QueueRope must run before active is cleared, because CanBlock requires active. This
            // allows one final settle wait after reactions finish.
            QueueRope();

            active = false;
        }

        bool GetAttachedRopes(Bubble bubble, ref Dictionary<Bubble, Rope> value)
        {
            bool canTraverse = false;

            if (bubble.IsRope)
            {
                bubble.OnPopped += DiscardFromRope;

                bubble.OnDisconnected += DiscardFromRope;

                bubble.rope.active = this;
                bubble.rope.DeactivateOverlay();
                bubble.rope.ActivateOverlay();

                value[bubble] = bubble.rope;

                GameObject gameObject = bubble.gameObject;

                RopeMatcher matcher = gameObject.GetComponent<RopeMatcher>();
                if (matcher == null)
                {
                    matcher = gameObject.AddComponent<RopeMatcher>();
                }
                matcher.AddActiveRope(this);

                // Marks this rope as the owner, restarts its overlay and adds a RopeMatcher link
                // back to this instance; the matcher is reused if one is already present.
                canTraverse = !bubble.rope.stopper;
            }

            return canTraverse;
        }

        float GetAverageVelocity()
        {
            float average = 0.0f;

            if (rope.Count > 0)
            {
                float sum = 0.0f;

                foreach (Bubble key in rope.Keys)
                {
                    Rigidbody2D rigidbody2D = rope[key].gameObject.GetComponent<Rigidbody2D>();

                    sum += rigidbody2D.velocity.magnitude;
                }

                // This is the mean speed over all entries, e.g. speeds 0.3 and 0.1 give 0.2, which
                // is above the default threshold of 0.1. An empty rope gives 0.
                average = sum / rope.Count;
            }

            return average;
        }

        void QueueRope()
        {
            if (CanBlock())
            {
                GlobalState.Instance.RunCoroutine(WaitForRopeToSettle());
            }
        }

        bool CanBlock()
        {
            // Prevents stacking settle waits: a new wait starts only when none is running and
            // there is something to wait on.
            return active && !blocking && rope.Count > 0;
        }

        IEnumerator WaitForRopeToSettle()
        {
            GlobalState.Blockade.Add(this);

            this.blocking = true;

            yield return null;

            float timeElapsed = 0.0f;

            float maxActiveTime = GlobalState.Instance.Config.rope.maxActiveTime;

            // Since && binds tighter than ||, the loop always runs guaranteedFrames frames. After
            // that it continues only while the average speed exceeds the threshold and
            // maxActiveTime has not passed, e.g. with guaranteedFrames 3 a still rope is released
            // after 3 frames.
            for (int framesElapsed = 0; framesElapsed < this.guaranteedFrames ||
                GetAverageVelocity() > this.threshold && timeElapsed < maxActiveTime;
                ++framesElapsed)
            {
                timeElapsed += Time.deltaTime;
                yield return null;
            }

            this.blocking = false;

            GlobalState.Blockade.Remove(this);

            // Once settled, every bubble is unhooked and the set is emptied, so this instance
            // holds nothing afterwards.
            foreach (Bubble bubble in rope.Keys)
            {
                RemoveFromRope(bubble);
            }

            this.rope.Clear();
        }

        IEnumerator Recompute()
        {
            // Waits one frame so that all pops and disconnects from the same reaction are removed
            // before connectivity is checked.
            yield return null;

            recomputeBuffer.AddRange(rope.Keys.Where(bubble => bubble.EdgeCount > 0));

            if (recomputeBuffer.Count > 0)
            {
                Bubble root = recomputeBuffer[0];

                // Flood-removes everything reachable from the first surviving bubble. What is left
                // in the buffer was cut off from it and no longer belongs to this rope.
                RemoveAttached(recomputeBuffer, root);

                foreach (Bubble bubble in recomputeBuffer)
                {
                    bubble.OnPopped -= DiscardFromRope;

                    bubble.OnDisconnected -= DiscardFromRope;

                    rope.Remove(bubble);
                }

                while (recomputeBuffer.Count > 0)
                {
                    // Each new rope walks from one cut-off bubble, and everything it reached is
                    // dropped from the buffer. This gives one new ActiveRope per separate piece.
                    var newRope = new ActiveRope(recomputeBuffer[0]);

                    recomputeBuffer.RemoveAll(bubble => newRope.rope.ContainsKey(bubble));
                }
            }

            recomputeCoroutine = null;
        }

        void RemoveAttached(List<Bubble> buffer, Bubble item)
        {
            // A neighbor is only followed if it was still in the buffer. This keeps the recursion
            // inside the buffer and ends it on cycles, because each bubble is removed at most
            // once.
            if (buffer.Remove(item))
            {
                foreach (Bubble neighbor in item.Neighbors)
                {
                    RemoveAttached(buffer, neighbor);
                }
            }
        }

        readonly Dictionary<Bubble, Rope> rope;

        readonly int guaranteedFrames;

        Coroutine recomputeCoroutine;

        bool blocking;

        bool active = true;

        readonly float threshold = 0.1f;

        /// <summary>
        /// This scratch list is static, so every instance shares it; it is filled and drained
        /// within a single Recompute.
        /// </summary>
        static readonly List<Bubble> recomputeBuffer = new List<Bubble>();
    }
}
