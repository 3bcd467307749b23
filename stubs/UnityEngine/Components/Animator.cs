// Stand-in for Unity's Animator and its clips: states are plain clips (name, length, events) given
// in the prefab; no property is animated, only time and animation events run.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public float time;
        public string functionName = "";
        public string stringParameter = "";
    }

    // An asset: every copy of a prefab shares its clips, so AddEvent reaches them all.
    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_events = new List<AnimationEvent>();

        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }

        // A copy of the events, ordered by time.
        public AnimationEvent[] events
        {
            get { return m_events.ToArray(); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            int i = m_events.Count;
            while (i > 0 && m_events[i - 1].time > evt.time)
            {
                i--;
            }
            m_events.Insert(i, evt);
        }
    }

    public class RuntimeAnimatorController : Object
    {
        readonly AnimationClip[] m_clips;

        internal RuntimeAnimatorController(AnimationClip[] clips)
        {
            m_clips = clips;
        }

        public AnimationClip[] animationClips
        {
            get { return (AnimationClip[])m_clips.Clone(); }
        }
    }

    // Plays one clip at a time (no clip loops). Each frame its time advances, and an event fires (as
    // SendMessage(functionName, stringParameter) on this object) once its time is reached.
    public class Animator : Component, IEngineTick
    {
        // Stand-in for the controller: its states; the first is the default state.
        public AnimationClip[] clips;

        AnimationClip m_clip;
        float m_time;
        bool m_fresh;   // nothing played yet since the clip started
        int m_plays;    // counts clip starts, so an event that starts another clip stops the old pass
        RuntimeAnimatorController m_controller;

        // Null when there are no clips.
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get
            {
                if (clips == null || clips.Length == 0)
                {
                    return null;
                }
                if (m_controller == null)
                {
                    m_controller = new RuntimeAnimatorController(clips);
                }
                return m_controller;
            }
        }

        // The default state plays from its start whenever the object becomes active.
        void OnEnable()
        {
            if (clips != null && clips.Length > 0)
            {
                Begin(clips[0]);
            }
        }

        // Starts the named clip from its start.
        public void Play(string stateName)
        {
            AnimationClip clip = null;
            foreach (AnimationClip c in clips ?? new AnimationClip[0])
            {
                if (c != null && c.name == stateName)
                {
                    clip = c;
                }
            }
            if (clip == null)
            {
                Debug.LogWarning("Animator.GotoState: State could not be found (" + stateName + ") on " + name);
                return;
            }
            Begin(clip);
        }

        void Begin(AnimationClip clip)
        {
            m_clip = clip;
            m_time = 0f;
            m_fresh = true;
            m_plays++;
        }

        public void EngineTick(float deltaTime)
        {
            if (m_clip == null || (!m_fresh && m_time >= m_clip.length))
            {
                return;
            }
            float from = m_fresh ? -1f : m_time;
            float to = m_time + deltaTime;
            m_fresh = false;
            int plays = m_plays;
            AnimationClip clip = m_clip;
            m_time = System.Math.Min(to, clip.length);
            foreach (AnimationEvent e in clip.events)
            {
                if (e.time > from && e.time <= to)
                {
                    gameObject.SendMessage(e.functionName, e.stringParameter);
                    if (plays != m_plays || !gameObject.activeInHierarchy)
                    {
                        return;
                    }
                }
            }
        }
    }
}
