// Stand-in for Unity's Resources, TextAsset and Sprite. Assets are read from the Resources folder
// beside the running program: NAME.json / NAME.txt as TextAsset, NAME.prefab as a prefab (a JSON
// tree of objects and their components, built by PrefabLoader below).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_text;

        public TextAsset(string text)
        {
            m_text = text;
        }

        public string text
        {
            get { return m_text; }
        }

        public override string ToString()
        {
            return m_text;
        }
    }

    // A blank, named placeholder.
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // The same asset object is returned until it is unloaded; null when there is no such file.
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
            {
                return Cached(file + ".prefab", f => PrefabLoader.Load(f, path));
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                // Only these two extensions become TextAssets here; Unity also loads .bytes, .xml,
                // .csv and other text formats as TextAssets.
                foreach (string ext in new[] { ".json", ".txt" })
                {
                    if (File.Exists(file + ext))
                    {
                        return Cached(file + ext, f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) });
                    }
                }
            }
            // Any other type, a Sprite for one, gives null here, while Unity loads whatever asset
            // of that type sits at the path.
            return null;
        }

        static Object Cached(string file, Func<string, Object> load)
        {
            if (!s_cache.TryGetValue(file, out Object o))
            {
                o = load(file);
                s_cache[file] = o;
            }
            return o;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            // Any cached asset is dropped, a prefab too, and the next Load builds a new object;
            // Unity refuses GameObjects and Components in UnloadAsset.
            foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(s_cache))
            {
                if (ReferenceEquals(kv.Value, assetToUnload))
                {
                    s_cache.Remove(kv.Key);
                }
            }
        }

        internal static void Clear()
        {
            s_cache.Clear();
        }
    }

    // Builds a prefab asset (outside the world: no lifecycle, not found by Find) from its JSON.
    internal static class PrefabLoader
    {
        static Dictionary<string, Type> s_types;

        internal static GameObject Load(string file, string path)
        {
            var node = JsonSerializer.Deserialize<JsonElement>(File.ReadAllText(file),
                new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            var entries = new List<KeyValuePair<Component, JsonElement>>();
            GameObject root = Build(node, null, Path.GetFileName(path), entries, path);
            // Members are set once the whole tree exists, so "@path" references resolve.
            foreach (KeyValuePair<Component, JsonElement> e in entries)
            {
                foreach (JsonProperty p in e.Value.EnumerateObject())
                {
                    if (p.Name != "type")
                    {
                        SetMember(e.Key, p.Name, p.Value, root, path);
                    }
                }
            }
            return root;
        }

        static GameObject Build(JsonElement node, Transform parent, string defaultName, List<KeyValuePair<Component, JsonElement>> entries, string path)
        {
            JsonElement v;
            var comps = new List<JsonElement>();
            if (node.TryGetProperty("components", out v))
            {
                comps.AddRange(v.EnumerateArray());
            }
            bool rect = comps.Exists(c => c.GetProperty("type").GetString() == "RectTransform");
            string name = node.TryGetProperty("name", out v) ? v.GetString() : defaultName;
            var go = new GameObject(name, rect, false);
            if (node.TryGetProperty("active", out v))
            {
                go.m_activeSelf = v.GetBoolean();
            }
            if (node.TryGetProperty("tag", out v) && v.GetString() != "")
            {
                go.tag = v.GetString();
            }
            Transform t = go.transform;
            if (node.TryGetProperty("position", out v))
            {
                // For a RectTransform this is its anchored position.
                t.m_localPosition = (Vector3)Convert(v, typeof(Vector3), null, path);
            }
            if (node.TryGetProperty("scale", out v))
            {
                t.m_localScale = (Vector3)Convert(v, typeof(Vector3), null, path);
            }
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
            }
            foreach (JsonElement c in comps)
            {
                string typeName = c.GetProperty("type").GetString();
                Type type = FindType(typeName);
                if (type == null)
                {
                    Debug.LogError("prefab " + path + ": unknown component type " + typeName);
                    continue;
                }
                Component target = typeof(Transform).IsAssignableFrom(type) ? t : go.AddComponent(type);
                entries.Add(new KeyValuePair<Component, JsonElement>(target, c));
            }
            if (node.TryGetProperty("children", out v))
            {
                foreach (JsonElement child in v.EnumerateArray())
                {
                    Build(child, t, "GameObject", entries, path);
                }
            }
            return go;
        }

        // A component class by simple name across the loaded assemblies; the game's win over the engine's.
        static Type FindType(string name)
        {
            if (s_types == null || !s_types.ContainsKey(name))
            {
                s_types = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = Array.FindAll(e.Types, x => x != null);
                    }
                    foreach (Type x in types)
                    {
                        if (typeof(Component).IsAssignableFrom(x) && !x.IsAbstract
                            && (!s_types.ContainsKey(x.Name) || a != typeof(Component).Assembly))
                        {
                            s_types[x.Name] = x;
                        }
                    }
                }
            }
            return s_types.TryGetValue(name, out Type t) ? t : null;
        }

        // Sets the public field or public settable property of that exact name.
        static void SetMember(object target, string member, JsonElement value, GameObject root, string path)
        {
            Type t = target.GetType();
            FieldInfo f = t.GetField(member, BindingFlags.Public | BindingFlags.Instance);
            if (f != null)
            {
                f.SetValue(target, Convert(value, f.FieldType, root, path));
                return;
            }
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.Name == member && p.GetSetMethod() != null)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, root, path));
                    return;
                }
            }
            Debug.LogError("prefab " + path + ": " + t.Name + " has no public member " + member);
        }

        static object Convert(JsonElement v, Type type, GameObject root, string path)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return v.GetBoolean();
                case JsonValueKind.Number:
                    return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
                case JsonValueKind.String:
                    return ConvertString(v.GetString(), type, root, path);
            }
            // An array.
            var items = new List<JsonElement>(v.EnumerateArray());
            float F(int i, float d) => i < items.Count ? items[i].GetSingle() : d;
            if (type == typeof(Vector2))
            {
                return new Vector2(F(0, 0), F(1, 0));
            }
            if (type == typeof(Vector3))
            {
                return new Vector3(F(0, 0), F(1, 0), F(2, 0));
            }
            if (type == typeof(Color))
            {
                return new Color(F(0, 0), F(1, 0), F(2, 0), F(3, 1));
            }
            if (type.IsArray)
            {
                Array a = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    a.SetValue(Convert(items[i], type.GetElementType(), root, path), i);
                }
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement e in items)
                {
                    list.Add(Convert(e, type.GetGenericArguments()[0], root, path));
                }
                return list;
            }
            // Any other class: its public constructor with that many parameters.
            foreach (ConstructorInfo c in type.GetConstructors())
            {
                ParameterInfo[] ps = c.GetParameters();
                if (ps.Length == items.Count)
                {
                    var args = new object[ps.Length];
                    for (int i = 0; i < args.Length; i++)
                    {
                        args[i] = Convert(items[i], ps[i].ParameterType, root, path);
                    }
                    return c.Invoke(args);
                }
            }
            Debug.LogError("prefab " + path + ": cannot make a " + type.Name + " from " + v);
            return null;
        }

        static object ConvertString(string s, Type type, GameObject root, string path)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, s);
            }
            if (s.StartsWith("sprite:") && type.IsAssignableFrom(typeof(Sprite)))
            {
                return new Sprite(s.Substring(7));
            }
            if (s.StartsWith("@") && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                // "@" is the root, "@A/B" a path of child names below it.
                string rel = s.Substring(1).Trim('/');
                Transform node = rel.Length == 0 ? root.transform : root.transform.Find(rel);
                object found = node == null ? null : type == typeof(GameObject) ? node.gameObject : (object)node.GetComponent(type);
                if (found == null)
                {
                    Debug.LogError("prefab " + path + ": no " + type.Name + " at " + s);
                }
                return found;
            }
            if (type == typeof(string))
            {
                return s;
            }
            Debug.LogError("prefab " + path + ": cannot make a " + type.Name + " from \"" + s + "\"");
            return null;
        }
    }
}
