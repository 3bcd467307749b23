// Stand-in for Unity's Component, Behaviour and MonoBehaviour (coroutines), with the per-frame
// tick hook the other stand-ins use.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // The loop calls EngineTick after coroutines and before LateUpdate on every component of an
    // active object that implements it (a Behaviour only while enabled).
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

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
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

        internal virtual bool IsEnabled
        {
            get { return true; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_gameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null)
        {
            m_gameObject.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (m_gameObject == null || !m_gameObject.activeInHierarchy || !m_awake)
                {
                    return;
                }
                if (value && !m_enabledCalled)
                {
                    m_enabledCalled = true;
                    Engine.Send(this, "OnEnable");
                }
                else if (!value && m_enabledCalled)
                {
                    m_enabledCalled = false;
                    Engine.Send(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; }
        }

        internal override bool IsEnabled
        {
            get { return m_enabled; }
        }
    }

    public class MonoBehaviour : Behaviour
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

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        double m_resumeAt;
        Coroutine m_waitFor;
        int m_lastFrame;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        // Whether the loop should resume it in this frame's coroutine pass.
        internal bool Due
        {
            get
            {
                return !m_done && m_lastFrame < Engine.s_frame && Engine.s_time + 1e-6 >= m_resumeAt
                    && (m_waitFor == null || m_waitFor.m_done);
            }
        }

        internal void Step()
        {
            m_lastFrame = Engine.s_frame;
            m_waitFor = null;
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    m_done = true;
                    return;
                }
                if (!moved)
                {
                    m_stack.Pop();
                    m_done = m_stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    m_stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w)
                {
                    m_resumeAt = Engine.s_time + w.m_seconds;
                }
                else if (y is Coroutine c)
                {
                    m_waitFor = c;
                }
                return;
            }
        }
    }
}
