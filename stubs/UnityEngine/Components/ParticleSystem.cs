// Stand-in for Unity's ParticleSystem: no particles, only its timing (duration and start delay,
// set in the prefab) and whether it is playing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public float startDelay;
        public bool loop;

        float m_startTime = -1f;

        // The main module reads and writes the system's own values.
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
                set { m_system.duration = value; }
            }

            public float startDelayMultiplier
            {
                get { return m_system.startDelay; }
                set { m_system.startDelay = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        // True from Play until the start delay and the duration have passed (or Stop, if it loops).
        public bool isPlaying
        {
            get { return m_startTime >= 0f && (loop || Time.time < m_startTime + startDelay + duration); }
        }

        public void Play()
        {
            m_startTime = Time.time;
        }

        public void Stop()
        {
            m_startTime = -1f;
        }
    }
}
