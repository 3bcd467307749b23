// Stand-in for Unity's Component and MonoBehaviour (coroutines), with the per-frame
// tick hook the other stand-ins use.
using System;
using System.Collections;

namespace UnityEngine
{
    // The loop calls EngineTick after coroutines and before LateUpdate on every component of an
    // active object that implements it.
    public interface IEngineTick
    {
        void EngineTick(float deltaTime);
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awake;          // Awake has run
        internal bool m_enabledCalled;  // OnEnable has run without a later OnDisable
        internal bool m_started;        // Start has run

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : base.name; }
            set
            {
                if (m_gameObject != null)
                {
                    m_gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class MonoBehaviour : Component
    {
        // Runs the routine at once up to its first yield; it stops when the object goes inactive.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.s_coroutines.Add(co);
            co.Step();
            return co;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    // The game's routines yield null (next frame) or WaitForSeconds.
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_owner;
        readonly IEnumerator m_routine;
        double m_resumeAt;
        int m_lastFrame;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }

        // Whether the loop should resume it in this frame's coroutine pass.
        internal bool Due
        {
            get { return !m_done && m_lastFrame < Engine.s_frame && Engine.s_time + 1e-6 >= m_resumeAt; }
        }

        internal void Step()
        {
            m_lastFrame = Engine.s_frame;
            bool moved;
            try
            {
                moved = m_routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.LogException(e);
                m_done = true;
                return;
            }
            if (!moved)
            {
                m_done = true;
            }
            else if (m_routine.Current is WaitForSeconds w)
            {
                m_resumeAt = Engine.s_time + w.m_seconds;
            }
        }
    }
}
