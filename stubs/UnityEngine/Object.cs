// Stand-in for Unity's Object: the null rule for destroyed objects, Destroy, DontDestroyOnLoad and
// Instantiate (copies a tree with its components' serialized members).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        string m_name = "";
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        internal static bool Dead(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        // Unity's null rule: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = Dead(a), bn = Dead(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !Dead(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && m_destroyed);
        }

        public override int GetHashCode()
        {
            return m_id;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            Engine.ScheduleDestroy(obj);
        }

        // Marks the root of the object's tree so scene loads keep it.
        public static void DontDestroyOnLoad(Object target)
        {
            // Any object is accepted: the stub climbs to the top of its tree and marks that root,
            // while Unity only keeps root GameObjects or components on them and warns for a child.
            GameObject go = target as GameObject;
            if (go == null && target is Component c)
            {
                go = c.gameObject;
            }
            Transform root = go.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            root.gameObject.m_dontDestroy = true;
        }

        // The game instantiates prefab assets (GameObjects) only.
        public static T Instantiate<T>(T original) where T : Object
        {
            if (Dead(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // A Component original fails this cast with an InvalidCastException, whereas Unity
            // copies that component's GameObject and returns the copied component.
            var src = (GameObject)(Object)original;

            // Build the whole copy outside the world, then fill members and wake it.
            var map = new Dictionary<Object, Object>();
            var pairs = new List<Component>();
            GameObject root = CopyNode(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (Component c in pairs)
            {
                CopyMembers(c, (Component)map[c], map);
            }
            Engine.EnterWorld(root);
            return (T)map[original];
        }

        static GameObject CopyNode(GameObject src, Dictionary<Object, Object> map, List<Component> pairs)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform, false);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.m_activeSelf = src.m_activeSelf;
            dst.transform.CopyLocal(src.transform);
            map[src] = dst;
            map[src.transform] = dst.transform;
            for (int i = 1; i < src.m_components.Count; i++)
            {
                Component c = src.m_components[i];
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(copy);
                map[c] = copy;
                pairs.Add(c);
            }
            foreach (Transform child in src.transform.m_children)
            {
                GameObject cc = CopyNode(child.gameObject, map, pairs);
                cc.transform.m_parent = dst.transform;
                dst.transform.m_children.Add(cc.transform);
            }
            return dst;
        }

        static readonly Dictionary<Type, MemberInfo[]> s_copied = new Dictionary<Type, MemberInfo[]>();

        // Public fields (Unity's serialized ones), plus public get/set properties of engine components.
        static MemberInfo[] CopiedMembers(Type t)
        {
            if (s_copied.TryGetValue(t, out MemberInfo[] members))
            {
                return members;
            }
            var list = new List<MemberInfo>();
            // Only public fields are taken here, unlike Unity's clone, so private fields marked
            // SerializeField keep the copy's initial values and public fields marked NonSerialized
            // are copied anyway.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!f.IsInitOnly && Serialized(f.FieldType))
                {
                    list.Add(f);
                }
            }
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                Type d = p.DeclaringType;
                if (d.Assembly == typeof(Object).Assembly && d != typeof(Object) && d != typeof(Component)
                    && d != typeof(MonoBehaviour) && !typeof(Transform).IsAssignableFrom(d)
                    && p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0
                    && Serialized(p.PropertyType))
                {
                    list.Add(p);
                }
            }
            members = list.ToArray();
            s_copied[t] = members;
            return members;
        }

        // Unity's serializable field types (others keep the copy's own initial value); engine types count.
        static bool Serialized(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
            }
            if (t.IsGenericType)
            {
                return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.Assembly == typeof(Object).Assembly
                || (t.IsDefined(typeof(SerializableAttribute), false) && t != typeof(object) && !typeof(Delegate).IsAssignableFrom(t));
        }

        static void CopyMembers(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (MemberInfo m in CopiedMembers(src.GetType()))
            {
                if (m is FieldInfo f)
                {
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
                else
                {
                    var p = (PropertyInfo)m;
                    p.SetValue(dst, Remap(p.GetValue(src), map));
                }
            }
        }

        // References into the copied tree point at the copies; arrays and lists are copied.
        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object c) ? c : o;
            }
            if (v is Array a && a.Rank == 1)
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++)
                {
                    n.SetValue(Remap(a.GetValue(i), map), i);
                }
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l)
                {
                    n.Add(Remap(e, map));
                }
                return n;
            }
            // Other reference values, such as an instance of a Serializable class, are shared
            // between original and copy here, while Unity gives the copy its own instance.
            return v;
        }
    }
}
