// Stand-in for Unity's AudioSource and AudioClip: no sound is made; a source counts as playing
// until its clip's length has passed (or until stopped, when it loops). What a player would hear
// is logged on the first frame of each play: "[audio] NAME", with "(muted)" when muted.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public class AudioSource : Component, IEngineTick
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;

        bool m_playing;
        bool m_heard;
        float m_time;

        public bool isPlaying
        {
            get { return m_playing; }
        }

        // Like Unity, a source plays on becoming enabled when playOnAwake is set.
        void OnEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        void OnDisable()
        {
            Stop();
        }

        // Plays the clip from its start; nothing without a clip or while inactive.
        public void Play()
        {
            m_time = 0f;
            m_playing = clip != null && gameObject.activeInHierarchy;
            m_heard = false;
        }

        public void Stop()
        {
            m_playing = false;
            m_time = 0f;
        }

        public void EngineTick(float deltaTime)
        {
            if (!m_playing)
            {
                return;
            }
            if (!m_heard)
            {
                m_heard = true;
                Debug.Log("[audio] " + clip.name + (mute ? " (muted)" : ""));
            }
            m_time += deltaTime;
            if (m_time >= clip.length)
            {
                if (loop && clip.length > 0f)
                {
                    m_time %= clip.length;
                }
                else
                {
                    m_playing = false;
                    m_time = 0f;
                }
            }
        }
    }
}
