// Stand-in for the Unity engine: UnityEngine.Coroutine (a running coroutine with its nested enumerators).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitFor;
        private int waitFrame;
        private float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
        }

        /// <summary>Whether what the coroutine waits for is over in this phase of the frame.</summary>
        internal bool IsReady(Player.Phase phase)
        {
            if (waitFor is WaitForEndOfFrame)
            {
                return phase == Player.Phase.EndOfFrame;
            }
            if (waitFor is WaitForFixedUpdate)
            {
                return phase == Player.Phase.Fixed;
            }
            if (phase != Player.Phase.Update || Time.frameCount <= waitFrame)
            {
                return false;
            }
            if (waitFor is WaitForSeconds)
            {
                return Time.time >= resumeTime;
            }
            if (waitFor is Coroutine)
            {
                return ((Coroutine)waitFor).done;
            }
            if (waitFor is AsyncOperation)
            {
                return ((AsyncOperation)waitFor).isDone;
            }
            return true;
        }

        /// <summary>Runs the coroutine up to its next yield.</summary>
        internal void Step()
        {
            while (!done)
            {
                if (!owner)
                {
                    done = true;
                    return;
                }
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Player.ReportException(e);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                waitFor = current;
                waitFrame = Time.frameCount;
                if (current is WaitForSeconds)
                {
                    // Time here moves by a fixed step of FrameStep times timeScale per frame,
                    // unlike Unity's real frame times, so WaitForSeconds(1) at timeScale 1 resumes
                    // about 60 frames later on any machine.
                    resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                }
                return;
            }
        }
    }
}
