// Stand-in for the Spine runtime's AnimationState: tracks of named animations; a track that does not loop completes on the next Update.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public Animation(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }
    }

    public class TrackEntry
    {
        public int TrackIndex;
        public Animation Animation;
        public bool Loop;
        public float Delay;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry>();
        private readonly Dictionary<int, Queue<TrackEntry>> queued = new Dictionary<int, Queue<TrackEntry>>();

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Complete;

        public float TimeScale = 1f;

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return this.current.TryGetValue(trackIndex, out entry) ? entry : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName), Loop = loop };
            this.current[trackIndex] = entry;
            this.queued.Remove(trackIndex);
            if (this.Start != null)
            {
                this.Start(entry);
            }
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            if (this.GetCurrent(trackIndex) == null)
            {
                return this.SetAnimation(trackIndex, animationName, loop);
            }
            // Delay is stored but not waited for in this stub; Spine holds the queued entry back
            // by it.
            var entry = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName), Loop = loop, Delay = delay };
            if (!this.queued.ContainsKey(trackIndex))
            {
                this.queued[trackIndex] = new Queue<TrackEntry>();
            }
            this.queued[trackIndex].Enqueue(entry);
            return entry;
        }

        /// <summary>Completes every non-looping track (unless frozen by a zero time scale) and starts what was queued after it.</summary>
        public void Update(float deltaTime)
        {
            // deltaTime is not used here, so a non-looping track completes on the first Update at
            // any nonzero time scale; Spine scales the delta by TimeScale and fires Complete only
            // once the animation has played through, and also on each loop of a looping track.
            if (this.TimeScale == 0f)
            {
                return;
            }
            foreach (var entry in new List<TrackEntry>(this.current.Values))
            {
                if (entry.Loop)
                {
                    continue;
                }
                if (this.Complete != null)
                {
                    this.Complete(entry);
                }
                Queue<TrackEntry> next;
                if (this.current.ContainsKey(entry.TrackIndex) && this.current[entry.TrackIndex] == entry
                    && this.queued.TryGetValue(entry.TrackIndex, out next) && next.Count > 0)
                {
                    var following = next.Dequeue();
                    this.current[entry.TrackIndex] = following;
                    if (this.Start != null)
                    {
                        this.Start(following);
                    }
                }
            }
        }
    }
}
