// Stand-in for Unity's ParticleSystem: no particles, only its timing (duration, set in the prefab;
// no start delay).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration = 5f;

        // The main module reads the system's own values.
        public struct MainModule
        {
            readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system)
            {
                m_system = system;
            }

            public float duration
            {
                get { return m_system.duration; }
            }

            public float startDelayMultiplier
            {
                get { return 0f; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        // Nothing to show.
        public void Play()
        {
        }
    }
}
