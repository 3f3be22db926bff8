/*
 * Runs an action later on GlobalState's coroutines, so the wait outlives the caller's object and
 * scene. The action runs even if its caller has been destroyed meanwhile.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Util
{
    public static class FrameUtil
    {
        /// <summary>
        /// Runs action in the next frame's update.
        /// </summary>
        public static Coroutine OnNextFrame(Action action)
        {
            return AfterFrames(1, action);
        }

        /// <summary>
        /// Runs action after the given number of frames have begun; 0 runs it at once.
        /// </summary>
        public static Coroutine AfterFrames(int frames, Action action)
        {
            return Run(null, frames, action);
        }

        /// <summary>
        /// Runs action once the given seconds of game time have passed.
        /// </summary>
        public static Coroutine AfterDelay(float seconds, Action action)
        {
            return Run(new WaitForSeconds(seconds), 1, action);
        }

        /// <summary>
        /// Runs action at the end of the current frame, after rendering.
        /// </summary>
        public static Coroutine AtEndOfFrame(Action action)
        {
            return Run(new WaitForEndOfFrame(), 1, action);
        }

        private static Coroutine Run(object instruction, int times, Action action)
        {
            return SingletonBehaviour<GlobalState>.Instance.RunCoroutine(Wait(instruction, times, action));
        }

        private static IEnumerator Wait(object instruction, int times, Action action)
        {
            for (int i = 0; i < times; i++)
            {
                yield return instruction;
            }
            action();
        }
    }
}
