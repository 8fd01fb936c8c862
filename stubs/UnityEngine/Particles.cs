// Stand-in for Unity (UnityEngine): ParticleSystem play state and lifetime; no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float? started;

        public float duration { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public bool loop { get; set; }
        public bool enableEmission { get; set; } = true;

        // Plays on awake: the engine plays it each time its object becomes active; alive while looping or for duration + startLifetime.
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                p.started = Time.time;
            }
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                if (p.loop || p.started != null && Time.time - p.started < p.duration + p.startLifetime)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
