/*
 * Serializable pair of a sound and a delay in seconds; WinStreakPopup uses the delay before or
 * after playback.
 */
using System;
using Sound;
using UnityEngine;

namespace WinStreak.Sound {
	[Serializable]
	public sealed class TimedSoundDefinition {
		[SerializeField] public float delay = 0.0f;
		[SerializeField] public SoundDefinition definition;
	}
}
