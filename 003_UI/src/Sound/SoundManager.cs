/*
 * Handles SoundService calls and the PlaySoundEvent and PlayMusicEvent handlers it adds on the
 * Persistent channel. Music uses one AudioSource made in Awake. Effects use a per-clip pool of
 * AudioSources, added to this object on demand, with a last-play time per clip and a round-robin
 * counter for when the pool is full. A SoundDefinition's resource is picked at random on each play
 * and loaded through AssetService.
 */
using System.Collections.Generic;
using Service;
using UnityEngine;

namespace Sound
{
    /// <summary>
    /// Plays PlaySoundEvent and PlayMusicEvent on audio sources of its own object. Effects are skipped
    /// while the player has them off; music keeps its place but is muted while music is off. A clip
    /// plays at most maxSimultaneous times at once and not again within its repeat delay.
    /// </summary>
    public sealed class SoundManager : MonoBehaviour, SoundService
    {
        /// <summary>
        /// Sources belong to one clip and are never removed, so a pool only grows up to the largest
        /// maxSimultaneous asked for that clip.
        /// </summary>
        private readonly Dictionary<AudioClip, List<AudioSource>> effectSources = new Dictionary<AudioClip, List<AudioSource>>();
        private readonly Dictionary<AudioClip, float> lastPlayed = new Dictionary<AudioClip, float>();
        /// <summary>
        /// Counts the overflow restarts per clip; the count is taken modulo the pool size.
        /// </summary>
        private readonly Dictionary<AudioClip, int> nextSource = new Dictionary<AudioClip, int>();
        private AudioSource musicSource;
        /// <summary>
        /// Set only when PauseMusic stops a playing track, so UnPauseMusic can tell a pause from a
        /// stop.
        /// </summary>
        private bool musicPaused;

        private void Awake()
        {
            // The music source is created before the handlers are added, since OnPlayMusic and
            // Update use it.
            this.musicSource = this.gameObject.AddComponent<AudioSource>();
            GlobalState.EventService.Persistent.AddEventHandler<PlaySoundEvent>(this.OnPlaySound);
            GlobalState.EventService.Persistent.AddEventHandler<PlayMusicEvent>(this.OnPlayMusic);
        }

        private void Update()
        {
            // Muting rather than stopping keeps the track running while music is off.
            this.musicSource.mute = !this.MusicOn;
        }

        public void PlaySound(SoundDefinition definition)
        {
            if (definition == null || definition.Resources == null || definition.Resources.Length == 0)
            {
                return;
            }
            this.Play(this.LoadClip(definition.Resources), definition.RepeatDelay, definition.MaxSimultaneous);
        }

        public void StopMusic()
        {
            this.musicSource.Stop();
            this.musicSource.clip = null;
            this.musicPaused = false;
        }

        public void PauseMusic()
        {
            if (this.musicSource.isPlaying)
            {
                // Stop, not Pause, so a later Play starts the clip from its beginning.
                this.musicSource.Stop();
                this.musicPaused = true;
            }
        }

        public void UnPauseMusic()
        {
            if (this.musicPaused && this.musicSource.clip != null)
            {
                this.musicSource.Play();
            }
            this.musicPaused = false;
        }

        private bool MusicOn
        {
            // With no user loaded, music and effects count as on.
            get { return GlobalState.User == null || GlobalState.User.settings.musicOn; }
        }

        private bool EffectsOn
        {
            get { return GlobalState.User == null || GlobalState.User.settings.sfxOn; }
        }

        private void OnPlaySound(PlaySoundEvent gameEvent)
        {
            if (gameEvent.definition != null)
            {
                this.PlaySound(gameEvent.definition);
            }
            else
            {
                this.Play(gameEvent.clip, gameEvent.repeatDelay, gameEvent.maxSimultaneous);
            }
        }

        private void OnPlayMusic(PlayMusicEvent gameEvent)
        {
            AudioClip clip = gameEvent.clip;
            bool loop = gameEvent.loop;
            if (gameEvent.definition != null)
            {
                string[] resources = gameEvent.definition.Resources;
                // Empty resources fall back to the definition's default music, and the
                // definition's Loop replaces the event's flag.
                clip = resources != null && resources.Length > 0
                    ? this.LoadClip(resources)
                    : GlobalState.AssetService.LoadAsset<AudioClip>(gameEvent.definition.defaultMusicName);
                loop = gameEvent.definition.Loop;
            }
            // The same music asked again keeps playing from where it is.
            if (clip == null || (clip == this.musicSource.clip && this.musicSource.isPlaying))
            {
                return;
            }
            this.musicSource.clip = clip;
            this.musicSource.loop = loop;
            // Muting before Play keeps a track started with music off silent until the next
            // Update.
            this.musicSource.mute = !this.MusicOn;
            this.musicSource.Play();
            this.musicPaused = false;
        }

        private AudioClip LoadClip(string[] resources)
        {
            // Unity's integer Random.Range excludes the maximum, so any index from 0 to Length - 1
            // can come out.
            return GlobalState.AssetService.LoadAsset<AudioClip>(resources[Random.Range(0, resources.Length)]);
        }

        private void Play(AudioClip clip, float repeatDelay, int maxSimultaneous)
        {
            if (clip == null || !this.EffectsOn)
            {
                return;
            }
            float last;
            // Example: a delay of 0.2 after a play at 10.0 s drops requests until Time.time
            // reaches 10.2.
            if (this.lastPlayed.TryGetValue(clip, out last) && Time.time - last < repeatDelay)
            {
                return;
            }
            List<AudioSource> sources;
            if (!this.effectSources.TryGetValue(clip, out sources))
            {
                sources = new List<AudioSource>();
                this.effectSources[clip] = sources;
            }
            AudioSource source = sources.Find(s => !s.isPlaying);
            if (source == null && sources.Count < Mathf.Max(1, maxSimultaneous))
            {
                source = this.gameObject.AddComponent<AudioSource>();
                sources.Add(source);
            }
            if (source == null)
            {
                // Every source of this clip is busy: the oldest one starts over.
                int next;
                this.nextSource.TryGetValue(clip, out next);
                // Example: with three busy sources, successive overflows restart sources 0, 1, 2,
                // 0 in turn.
                source = sources[next % sources.Count];
                this.nextSource[clip] = next + 1;
            }
            source.clip = clip;
            source.loop = false;
            source.Stop();
            source.Play();
            // Skipped requests leave this time unchanged, so they do not extend the delay.
            this.lastPlayed[clip] = Time.time;
        }
    }
}
