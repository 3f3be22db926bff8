/*
 * Invokes an Inspector-configured UnityEvent after a set delay, scheduled through
 * FrameUtil.AfterDelay. It fires on its own in Start when triggerOnStart is set, and each Trigger
 * call schedules one more invocation.
 */
using UnityEngine;
using UnityEngine.Events;

using Util;

namespace FTUE {
	public sealed class DelayedEvent : MonoBehaviour {

		[SerializeField]
		private float delay;

		[SerializeField]
		private bool triggerOnStart;

		[SerializeField]
		private UnityEvent afterDelay;

		public void Trigger() {
			FrameUtil.AfterDelay(delay, afterDelay.Invoke);
		}

		private void Start() {
			if (triggerOnStart) {
				Trigger();
			}
		}
	}

}
