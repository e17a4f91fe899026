// Stand-in for the Unity engine: ParticleSystem (no particles; it only knows whether it plays).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }

        public void Play()
        {
            Play(true);
        }

        /// <summary>Plays this system, and those below it when withChildren.</summary>
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
                ps.m_Playing = true;
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
                ps.m_Playing = false;
        }

        ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
