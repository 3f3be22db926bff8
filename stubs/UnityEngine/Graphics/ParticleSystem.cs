// Stand-in for the Unity engine: UnityEngine.ParticleSystem, keeping a plain list of particles that age and move with Time.time.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        private readonly List<Particle> particles = new List<Particle>();
        private float lastTime;
        private float playTime;

        public bool isPlaying { get; private set; }

        /// <summary>A plain stand-in: a system plays for this long, then stops unless it loops.</summary>
        public float duration { get; set; } = 5f;

        public bool loop { get; set; }

        public float startLifetime { get; set; } = 5f;

        public float startRotation { get; set; }

        public Color startColor { get; set; } = Color.white;

        public int maxParticles { get; set; } = 1000;

        public float playbackSpeed { get; set; } = 1f;

        public int particleCount
        {
            get
            {
                Age();
                return particles.Count;
            }
        }

        /// <summary>Starts playing and emits one particle, which stands for the system's burst.</summary>
        public void Play()
        {
            Age();
            isPlaying = true;
            playTime = 0f;
            Emit(1);
        }

        public void Stop()
        {
            Age();
            isPlaying = false;
        }

        public void Clear()
        {
            particles.Clear();
        }

        public void Emit(int count)
        {
            Age();
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
            {
                // New particles get zero velocity here, so they stay where the emitter stood,
                // where Unity sets speed and direction from its emission shape.
                particles.Add(new Particle
                {
                    position = transform.position,
                    startLifetime = startLifetime,
                    remainingLifetime = startLifetime,
                    rotation = startRotation,
                    startColor = startColor
                });
            }
        }

        public bool IsAlive()
        {
            Age();
            return isPlaying || particles.Count > 0;
        }

        public int GetParticles(Particle[] buffer)
        {
            Age();
            int count = Mathf.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, count);
            return count;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            Age();
            particles.Clear();
            for (int i = 0; i < size; i++)
            {
                if (buffer[i].remainingLifetime > 0f)
                {
                    particles.Add(buffer[i]);
                }
            }
        }

        /// <summary>Moves the particles by the time passed since the last look; the dead are dropped.</summary>
        private void Age()
        {
            // Time advances only when a member calls Age, not every frame as in Unity; e.g. with
            // playbackSpeed 2 and 0.5 s since the last call, particles age by 1 s.
            float delta = (Time.time - lastTime) * playbackSpeed;
            lastTime = Time.time;
            if (delta <= 0f)
            {
                return;
            }
            playTime += delta;
            if (isPlaying && !loop && playTime >= duration)
            {
                isPlaying = false;
            }
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle particle = particles[i];
                particle.remainingLifetime -= delta;
                particle.position += particle.velocity * delta;
                if (particle.remainingLifetime <= 0f)
                {
                    particles.RemoveAt(i);
                }
                else
                {
                    particles[i] = particle;
                }
            }
        }
    }
}
