// Stand-in only (no Unity counterpart): the player loop that the start program and the tests drive,
// plus Time, Input and KeyCode whose values come from the frame being run.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();  // live objects, creation order
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly List<string> s_guiLabels = new List<string>();
        static readonly List<AndroidJavaProxy> s_proxies = new List<AndroidJavaProxy>();
        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double s_time;
        internal static int s_frame;
        static double s_fixedTime;
        internal static bool s_quitRequested;
        internal static AsyncOperation s_pendingLoad;

        // Invoked each frame right after the IEngineTick calls; never cleared.
        public static event Action<float> Tickers;

        // Invoked by Reset; never cleared.
        public static event Action Resetting;

        // True once Application.Quit has taken effect (every object destroyed, prefs saved).
        public static bool HasQuit { get; private set; }

        // What Application.internetReachability reports.
        public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        // The texts GUI.Label drew in the last OnGUI pass.
        public static IReadOnlyList<string> GuiLabels
        {
            get { return s_guiLabels; }
        }

        // The last proxy handed over that has a method of that name, or null.
        public static AndroidJavaProxy LastProxyWith(string method)
        {
            for (int i = s_proxies.Count - 1; i >= 0; i--)
            {
                if (s_proxies[i].FindMethod(method) != null)
                {
                    return s_proxies[i];
                }
            }
            return null;
        }

        internal static void KeepProxies(object[] args)
        {
            foreach (object a in args ?? new object[0])
            {
                if (a is AndroidJavaProxy p && !s_proxies.Contains(p))
                {
                    s_proxies.Add(p);
                }
            }
        }

        // Live root objects in creation order.
        public static GameObject[] Roots()
        {
            return s_objects.FindAll(go => go.transform.parent == null).ToArray();
        }

        // Input for the coming frames: the button stays held until set again.
        public static void SetMouseButton(int button, bool held)
        {
            Input.s_held[button] = held;
        }

        public static void SetMousePosition(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
        }

        // The key reads as pressed during the next frame only.
        public static void PressKey(KeyCode key)
        {
            Input.s_pendingKeys.Add(key);
        }

        // One frame: Start, FixedUpdate, Update, coroutines, ticks, LateUpdate, OnGUI, destroys,
        // then a quit or a pending scene load.
        public static void RunFrame(float deltaTime)
        {
            if (HasQuit)
            {
                return;
            }
            s_frame++;
            s_time += deltaTime;
            Input.BeginFrame();
            RunStarts();
            while (s_fixedTime + Time.fixedDeltaTime <= s_time + 1e-6)
            {
                s_fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Phase("FixedUpdate");
            }
            Time.deltaTime = deltaTime;
            RunStarts();
            Phase("Update");
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.Due)
                {
                    co.Step();
                }
            }
            s_coroutines.RemoveAll(co => co.m_done);
            foreach (Component c in Live(null, false))
            {
                if (c is IEngineTick t && !c.m_destroyed && c.gameObject.activeInHierarchy)
                {
                    Guard(() => t.EngineTick(deltaTime));
                }
            }
            Guard(() => Tickers?.Invoke(deltaTime));
            Phase("LateUpdate");
            s_guiLabels.Clear();
            Phase("OnGUI");
            ProcessDestroys();
            if (s_quitRequested)
            {
                foreach (GameObject go in Roots())
                {
                    DestroyNow(go);
                }
                ProcessDestroys();
                PlayerPrefs.Save();
                HasQuit = true;
            }
            else if (s_pendingLoad != null)
            {
                foreach (GameObject go in Roots())
                {
                    if (!go.m_dontDestroy)
                    {
                        DestroyNow(go);
                    }
                }
                ProcessDestroys();
                s_pendingLoad.progress = 1f;
                s_pendingLoad = null;
            }
            Input.EndFrame();
        }

        // Wipes every object, prefs in memory and the loop state, then raises Resetting.
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components)
                {
                    c.m_destroyed = true;
                }
            }
            s_objects.Clear();
            s_coroutines.Clear();
            s_pendingDestroy.Clear();
            s_guiLabels.Clear();
            s_proxies.Clear();
            s_time = 0;
            s_fixedTime = 0;
            s_frame = 0;
            s_quitRequested = false;
            s_pendingLoad = null;
            HasQuit = false;
            InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Time.deltaTime = 0;
            Input.Reset();
            Resources.Clear();
            PlayerPrefs.Unload();
            Resetting?.Invoke();
        }

        // Components of active objects (optionally only those having the message), creation order.
        static List<Component> Live(string message, bool startedOnly)
        {
            var list = new List<Component>();
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_components)
                {
                    if ((!startedOnly || c.m_started) && (message == null || FindMethod(c.GetType(), message) != null))
                    {
                        list.Add(c);
                    }
                }
            }
            return list;
        }

        static void Phase(string message)
        {
            foreach (Component c in Live(message, true))
            {
                if (!c.m_destroyed && c.gameObject.activeInHierarchy)
                {
                    Send(c, message);
                }
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<Component> list = Live(null, false).FindAll(c => !c.m_started);
                if (list.Count == 0)
                {
                    return;
                }
                foreach (Component c in list)
                {
                    if (!c.m_started && !c.m_destroyed && !PendingDestroy(c) && c.gameObject.activeInHierarchy)
                    {
                        c.m_started = true;
                        Send(c, "Start");
                    }
                }
            }
        }

        // No Start runs on an object destroyed before it started, e.g. from its own Awake.
        static bool PendingDestroy(Component c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (s_pendingDestroy.Contains(t.gameObject))
                {
                    return true;
                }
            }
            return s_pendingDestroy.Contains(c);
        }

        // A parameterless method of that name declared on the type or a base, any visibility.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo m))
            {
                return m;
            }
            for (Type t = type; t != null && m == null; t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            }
            s_methods[(type, name)] = m;
            return m;
        }

        internal static void Send(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message);
            if (m != null)
            {
                Invoke(c, m, null);
            }
        }

        // Like Unity, an exception in a message is logged and the loop goes on.
        internal static void Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // A component on an active object: Awake once, then OnEnable.
        internal static void Wake(Component c)
        {
            if (!c.m_awake)
            {
                c.m_awake = true;
                Send(c, "Awake");
            }
            if (!c.m_enabledCalled && !c.m_destroyed && c.gameObject.activeInHierarchy)
            {
                c.m_enabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        // After activeSelf or the parent changed: wake or disable the subtree if its activity flipped.
        internal static void ActivityChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                if (!c.m_destroyed)
                {
                    Wake(c);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_enabledCalled)
                {
                    c.m_enabledCalled = false;
                    Send(c, "OnDisable");
                }
            }
            s_coroutines.ForEach(co => co.m_done |= ReferenceEquals(co.m_owner.gameObject, go));
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        // A copy built outside the world joins it, then wakes if active.
        internal static void EnterWorld(GameObject root)
        {
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.m_inWorld = true;
                s_objects.Add(t.gameObject);
            }
            if (root.activeInHierarchy)
            {
                Activate(root);
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!Object.Dead(obj) && !s_pendingDestroy.Contains(obj))
            {
                s_pendingDestroy.Add(obj);
            }
        }

        static void ProcessDestroys()
        {
            while (s_pendingDestroy.Count > 0)
            {
                Object o = s_pendingDestroy[0];
                s_pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        // OnDisable (if enabled) then OnDestroy (if awake), down the tree; then detached and dead.
        // The game destroys GameObjects only.
        internal static void DestroyNow(Object obj)
        {
            if (Object.Dead(obj))
            {
                return;
            }
            var go = (GameObject)obj;
            if (!go.m_inWorld)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            Kill(go);
            Transform p = go.transform.m_parent;
            p?.m_children.Remove(go.transform);
            go.transform.m_parent = null;
        }

        static void Kill(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_awake)
                {
                    Send(c, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                Kill(child.gameObject);
            }
            go.m_destroyed = true;
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
            }
            s_objects.Remove(go);
            s_coroutines.ForEach(co => co.m_done |= ReferenceEquals(co.m_owner.gameObject, go));
        }

        internal static void AddLabel(string text)
        {
            s_guiLabels.Add(text);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Always 0.02 seconds and read-only here; Unity's Time.fixedDeltaTime can also be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;

        // Seconds run so far, including the current frame.
        public static float time
        {
            // Inside FixedUpdate this still gives the whole frame's time, whereas Unity returns
            // Time.fixedTime there.
            get { return (float)Engine.s_time; }
        }
    }

    public static class Input
    {
        internal static readonly bool[] s_held = new bool[3];
        static readonly bool[] s_prev = new bool[3];
        static readonly bool[] s_down = new bool[3];
        static readonly bool[] s_up = new bool[3];
        internal static HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button)
        {
            return s_held[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_down[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_up[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keys.Contains(key);
        }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                s_down[i] = s_held[i] && !s_prev[i];
                s_up[i] = !s_held[i] && s_prev[i];
                s_prev[i] = s_held[i];
            }
            s_keys = s_pendingKeys;
            s_pendingKeys = new HashSet<KeyCode>();
        }

        internal static void EndFrame()
        {
            Array.Clear(s_down);
            Array.Clear(s_up);
            s_keys.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            Array.Clear(s_held);
            Array.Clear(s_prev);
            s_pendingKeys.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }
}
