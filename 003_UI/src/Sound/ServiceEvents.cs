/*
 * Defines the game events that request music and sound playback, either from a definition asset or
 * from a raw clip with playback options.
 */
using UnityEngine;
using Core;
using Util;

namespace Sound {
	public sealed class PlayMusicEvent : GameEvent {
		public MusicDefinition definition;
		public AudioClip clip;
		public bool loop;

		public PlayMusicEvent(AudioClip clip, bool loop) {
			this.clip = clip;
			this.loop = loop;
		}

		public PlayMusicEvent(MusicDefinition definition) {
			this.definition = definition;
		}
	}

	public sealed class PlaySoundEvent : GameEvent {
		public SoundDefinition definition;
		public AudioClip clip;
		public SoundCategory category;
		public float repeatDelay;
		public int maxSimultaneous;

		public PlaySoundEvent() {
		}

		/// <summary>
		/// Pooled dispatch that assigns only the definition; the clip and option fields are not set
		/// by this overload.
		/// </summary>
		public static void Dispatch(SoundDefinition definition) {
			PlaySoundEvent defEvent = GlobalState.EventService.GetPooledEvent<PlaySoundEvent>();
			defEvent.definition = definition;
			GlobalState.EventService.DispatchPooled<PlaySoundEvent>(defEvent);
		}

		/// <summary>
		/// Clears any definition a pooled instance may carry so only the clip and its options are
		/// sent; the defaults allow five simultaneous copies and no repeat delay.
		/// </summary>
		public static void Dispatch(AudioClip clip, SoundCategory category = SoundCategory.General, float repeatDelay = 0.0f, int maxSimultaneous = 5) {
			PlaySoundEvent clipEvent = GlobalState.EventService.GetPooledEvent<PlaySoundEvent>();

			clipEvent.definition = null;
			clipEvent.clip = clip;
			clipEvent.category = category;
			clipEvent.repeatDelay = repeatDelay;
			clipEvent.maxSimultaneous = maxSimultaneous;

			GlobalState.EventService.DispatchPooled<PlaySoundEvent>(clipEvent);
		}
	}
}
