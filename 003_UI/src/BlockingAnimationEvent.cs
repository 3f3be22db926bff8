/*
 * Relays an animation event, through FinishBlocking, to whatever subscribed to StopBlocking, so
 * that code can wait for an effect to end.
 */
using System;
using UnityEngine;

public class BlockingAnimationEvent : MonoBehaviour {

	// ReSharper disable once InconsistentNaming
	private event Action onStopBlocking;
	public event Action StopBlocking {
		add => onStopBlocking = (Action)Delegate.Combine(onStopBlocking, value);
		remove => onStopBlocking = (Action)Delegate.Remove(onStopBlocking, value);
	}

	public void FinishBlocking() {
		onStopBlocking?.Invoke();
	}

}
